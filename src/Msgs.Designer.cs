using System;

public class Msgs : IDisposable
{
    public string cultureName;
    public System.Resources.ResXResourceSet table;

    public Msgs()
    {

        var myLoc = System.Globalization.CultureInfo.CurrentCulture.Name;

        cultureName = myLoc;

        if (myLoc == "ja-JP")
        {
            this.table = new System.Resources.ResXResourceSet("jp_MessageTable.resx");
        }
        else
        {
            this.table = new System.Resources.ResXResourceSet("en_MessageTable.resx");
        }

    }

    //デストラクタ処理
    private void disposeTable()
    {
        if (table != null)
        {
            table.Dispose();
        }
    }

    public string getMsg(string key)
    {
        return this.table.GetString(key);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            disposeTable();
        }
    }

    //オブジェクト破棄
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
