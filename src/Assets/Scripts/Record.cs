/// <summary>
/// A snapshot in the record list. The constructor clones the data model, so later edits don't
/// change the snapshot. GetDatensatz returns that clone itself.
/// </summary>
public class Record
{
    private RecordType recType;
    private short selectedObjID;
    private Spielfeld_DataModel datenSatz;

    public Record(RecordType par_recType, short par_selectedObjID, Spielfeld_DataModel par_datensatz)
    {
        this.recType = par_recType;
        this.selectedObjID = par_selectedObjID;
        this.datenSatz = par_datensatz.CloneMe();
        
    }

    public RecordType GetRecType()
    {
        return recType;
    }

    public short GetSelectedObjID()
    {
        return selectedObjID;
    }

    public Spielfeld_DataModel GetDatensatz()
    {
        return datenSatz;
    }


}
