/*
 * Shows one cell of a square grid texture on this renderer by setting the material's texture scale
 * and offset, then by default removes this component. Start applies the inspector indices when
 * SetUpInStart is set; otherwise a caller passes a column and row to SetUp.
 */
using UnityEngine;

public class MaterialSplitter : MonoBehaviour {

	public int AnzahlSpaltenUndReihen = 5; 
	public bool SelfDestroy = true;
	public bool SetUpInStart = true;
	public int IndexSpalte; 
	public int IndexReihe; 
	public bool IstIcon;

	void Start ()
	{
		if(checkIndexWerteKorrekt(IndexReihe,IndexSpalte) && SetUpInStart)
		{
			SetUp(IndexSpalte,IndexReihe);
		}
	}

	public void SetUp(int parSpalte,int parReihe)
	{
		if(checkIndexWerteKorrekt(parSpalte,parReihe))
		{
			IndexSpalte = parSpalte;
			IndexReihe = parReihe;
			
			if(GetComponent<Renderer>().material.mainTexture != null)
			{
				// Rows count from the top but texture offset counts from the bottom. With 5 cells,
				// column 1 and row 0 give size 0.2 and icon offset (0.2, 0.8); otherwise scale 0.1
				// and offset (0.25, 0.85) show the cell's centre half.
				float kasteGroesse = 1.0f / AnzahlSpaltenUndReihen;
				
				if(IstIcon)
				{
					GetComponent<Renderer>().material.mainTextureScale = new Vector2(kasteGroesse,kasteGroesse);
					GetComponent<Renderer>().material.mainTextureOffset = new Vector2(IndexSpalte * kasteGroesse , (AnzahlSpaltenUndReihen-1-IndexReihe) * kasteGroesse);
				}
				else 
				{
					GetComponent<Renderer>().material.mainTextureScale = new Vector2(kasteGroesse/2,kasteGroesse/2);
					GetComponent<Renderer>().material.mainTextureOffset = new Vector2(IndexSpalte * kasteGroesse + (kasteGroesse/4), (AnzahlSpaltenUndReihen-1-IndexReihe) * kasteGroesse + (kasteGroesse/4));
				}
			}
			
			if(SelfDestroy)
			{
				Destroy(this);
			}
		}
	}

	bool checkIndexWerteKorrekt(int parSpalte, int parReihe)
	{
		if(parSpalte > AnzahlSpaltenUndReihen-1 || parReihe > AnzahlSpaltenUndReihen-1)
		{
			print ("Achtung, Funktion falsch initialisiert!!");
			return false;
		}
		return true;
	}
}
