using System.Collections.Generic;
using UnityEngine;

//Rechenhilfen fuer Rotationen, Weglaengen und die Suche nach Wegpunkten ueber die Zeit
public static class CalculationHelper
{
    //y-Rotation (Grad), mit der ein Objekt in Richtung des Vektors auf dem Eis schaut
    public static float BerechneTranformRotation(Vector3 richtung)
    {
        float winkel = Mathf.Atan2(richtung.x, richtung.z) * Mathf.Rad2Deg;
        return winkel < 0 ? winkel + 360 : winkel;
    }

    //kuerzeste Drehung von a nach b, zwischen -180 und 180 Grad
    public static float GetShortestRotationDistanceBetween(float a, float b)
    {
        float d = GetRotationDistanceBetween(a, b, true);
        return d > 180f ? d - 360f : d;
    }

    //Drehung von a nach b in eine Richtung: rechts herum positiv, links herum negativ
    public static float GetRotationDistanceBetween(float a, float b, bool rechtsHerum)
    {
        float d = ((b - a) % 360f + 360f) % 360f;
        return rechtsHerum ? d : d - 360f;
    }

    public static float LaengeDerGeraden(Vector3 a, Vector3 b)
    {
        return Vector3.Magnitude(b - a);
    }

    public static float LaengeAufWeg(Vector3 a, Vector3 b, Vector3 c)
    {
        return LaengeDerGeraden(a, b) + LaengeDerGeraden(b, c);
    }

    //Binaere Suche in den nach Timing sortierten Wegpunkten:
    //vorher: letzter Index mit Timing < zeit (gleich: <=), sonst erster Index mit Timing > zeit (gleich: >=)
    public static int SchnelleSucheSpielerWegpunktTiming(bool vorher, bool gleich, float zeit, List<SpielerWegpunkt> wegpunkte, int von, int bis)
    {
        int ergebnis = vorher ? von : bis;
        while (von <= bis)
        {
            int mitte = (von + bis) / 2;
            float t = wegpunkte[mitte].Timing;
            bool davor = gleich == vorher ? t <= zeit : t < zeit;
            if (davor)
            {
                if (vorher) ergebnis = mitte;
                von = mitte + 1;
            }
            else
            {
                if (!vorher) ergebnis = mitte;
                bis = mitte - 1;
            }
        }
        return ergebnis;
    }
}
