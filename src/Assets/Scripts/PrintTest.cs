using UnityEngine;

public class PrintTest : MonoBehaviour {
    /// <summary>
    /// The private field can still be assigned in the inspector.
    /// </summary>
    [SerializeField]
    private Texture2D image;

    private const string PrintJobName = "GoodiesPrintJob";
}
