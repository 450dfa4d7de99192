namespace TELTALIA.DataAccess
{
    //Speichert ein Spielfeld (einen Drill) als Datei und liest es wieder
    public interface ISpielfeldModelSerializer
    {
        void Serialize(string path, Spielfeld_DataModel model);
        Spielfeld_DataModel Deserialize(string path);
    }
}
