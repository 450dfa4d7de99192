using UnityEngine;

//Komponente, von der es in der Szene nur eine gibt; Instance wird beim ersten Zugriff gesucht,
//da die Awake-Methoden sich gegenseitig in beliebiger Reihenfolge aufrufen
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<T>() ?? FindObjectOfType<T>(true);
            return instance;
        }
    }
}
