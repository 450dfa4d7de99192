//Daten einer freien Zeichnung (Freihand-Zeichnen ist im Creator noch nicht aktiv)
[System.Serializable]
public class FreeDraw_DataModel : DrawElement
{
}
