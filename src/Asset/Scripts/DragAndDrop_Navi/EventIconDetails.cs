/*
 * Builds and lays out the row of choice buttons shown beside an event icon on the timing line, and
 * handles the two arrow buttons that move selection to the neighbouring icon. A Setup method runs
 * first. It caches the parent EventIcon and instantiates Option prefabs under the "Options" child,
 * appending each one to optionsListe in creation order. PlaceOptionsAndNavis then positions those
 * options and the arrows. The Option instances call back into MarkDrawOptionFadeOn and
 * AlleOptionsVisibleDeselect when pressed. The navi select handlers read the cached EventIcon, so
 * they need a prior Setup call.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventIconDetails : MonoBehaviour 
{
    public GameObject OptionPrefab;
    /// <summary>
    /// Options in creation order. Each Setup call appends and the class never removes entries.
    /// MarkDrawOptionFadeOn indexes into this list, so it depends on SetupForDrawing having added
    /// FADE first and OFF second.
    /// </summary>
    List<Option> optionsListe = new List<Option>();

    private const float halfNaviDistance = 0.1f; //halbe Breite eines Navi Pfeilchens
    /// <summary>
    /// Half widths and gap, in local units, that PlaceOptionsAndNavis adds up to step from the
    /// parent's centre to each option's centre and then on to the arrow.
    /// </summary>
    private const float halfOptionDistance = 0.268f;
    private const float halfTypeDistance = 0.22f;
    private const float gapDistance = 0.05f;

    EventIcon eventIconScript;
	
	public void SetupForPlayer(SpielerWegpunkt par, bool istLetzterEvent)
    {
        // Cached so the navi select handlers can find this icon's TimingLine and index later.
        eventIconScript = transform.parent.GetComponent<EventIcon>();
        //je nachdem mit welchem Event der Wegpunkt belegt ist, erstellt er die Möglichen Options

        switch (par.SpielerEvent.OnIceEventType)
        {
            case OnIceEventType.DREHEN:
            case OnIceEventType.DREHEN_LINKS:
            case OnIceEventType.DREHEN_RECHTS:
                optionErzeugenSpieler(OptionType.LEFT_TURN, par);
                optionErzeugenSpieler(OptionType.RIGHT_TURN, par);
                break;

            case OnIceEventType.SCHUSS_GEZOGEN:
                optionErzeugenSpieler(OptionType.WRIST, par);
                optionErzeugenSpieler(OptionType.SNAP, par);
                optionErzeugenSpieler(OptionType.SLAP, par);
                optionErzeugenSpieler(OptionType.BACKHAND, par);
                break;

            case OnIceEventType.SCHUSS_SNAP:
                optionErzeugenSpieler(OptionType.WRIST, par);
                optionErzeugenSpieler(OptionType.SNAP, par);
                optionErzeugenSpieler(OptionType.SLAP, par);
                optionErzeugenSpieler(OptionType.BACKHAND, par);
                break;

            case OnIceEventType.SCHUSS_SLAP:
                optionErzeugenSpieler(OptionType.WRIST, par);
                optionErzeugenSpieler(OptionType.SNAP, par);
                optionErzeugenSpieler(OptionType.SLAP, par);
                optionErzeugenSpieler(OptionType.BACKHAND, par);
                break;

            case OnIceEventType.SCHUSS_BACKHAND:
                optionErzeugenSpieler(OptionType.WRIST, par);
                optionErzeugenSpieler(OptionType.SNAP, par);
                optionErzeugenSpieler(OptionType.SLAP, par);
                optionErzeugenSpieler(OptionType.BACKHAND, par);
                break;

            case OnIceEventType.START: break; //Kein GUI für Starten eines Spielers
            case OnIceEventType.PUCK_AUFNAHME: break; //Kein GUI für Aufnahme eines Spielers
            case OnIceEventType.PUCK_DUMP_IN: break; //Kein GUI für Hereindümpeln eines Spielers
            case OnIceEventType.SKATE: break; //Kein GUI für Skate eines Spielers
            case OnIceEventType.PASS: break; //Kein GUI für Pass eines Spielers
            case OnIceEventType.TIMING_PUNKT: break;
            case OnIceEventType.ENDE: break; //Spielerbahn endet

            default:
                print("Achtung, dieser Fall wurde noch nicht berücksichtigt!");
                break;
        }

        //Beim letzten Event gibt es immer die Möglichkeit zum Entfernen, außer beim Start Event
        if (istLetzterEvent && par.SpielerEvent.OnIceEventType != OnIceEventType.START)
        {
            optionErzeugenSpieler(OptionType.REMOVE, par);
        }
	}

	public void SetupForDrawing(DrawElement par, bool isStart)
	{
        eventIconScript = transform.parent.GetComponent<EventIcon>();

        //Hier dasselbe mit Drawing Events

        if (isStart)    //fst drawing
        {
            if (par.StartFade)
            {
                optionErzeugenDrawing(par, true, true, true);
                optionErzeugenDrawing(par, true, false, false);
            }
            else
            {
                optionErzeugenDrawing(par, true, true, false);
                optionErzeugenDrawing(par, true, false, true);
            }
        }
        else            //snd drawing
        {
            if (par.EndFade)
            {
                optionErzeugenDrawing(par, false, true, true);
                optionErzeugenDrawing(par, false, false, false);
            }
            else
            {
                optionErzeugenDrawing(par, false, true, false);
                optionErzeugenDrawing(par, false, false, true);
            }
        }
    }

    /// <summary>
    /// Expects FADE at index 0 and OFF at index 1, as SetupForDrawing creates them. With true it
    /// highlights FADE and dims OFF, and with false the reverse. With fewer than two options the
    /// list indexing throws.
    /// </summary>
    public void MarkDrawOptionFadeOn(bool first)
    {
        if (first)
        {
            optionsListe[0].MarkOption(true);
            optionsListe[1].MarkOption(false);
        }
        else
        {
            optionsListe[0].MarkOption(false);
            optionsListe[1].MarkOption(true);
        }
    }

    /// <summary>
    /// Each flag is negated before SetActive, so a true argument hides that arrow and false shows
    /// it.
    /// </summary>
    public void ActivateNavis(bool naviLeft, bool naviRight)    //blendet die Navi Buttons ein oder aus
    {
        transform.Find("NaviLeft").gameObject.SetActive(!naviLeft);
        transform.Find("NaviRight").gameObject.SetActive(!naviRight);
    }

    /// <summary>
    /// Down and Up only recolour the arrow's "White" child: index 1 while pressed, 3 on release.
    /// </summary>
    public void NaviLeft_Down()
    {
        transform.Find("NaviLeft/White").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
    }

    public void NaviLeft_Up()
    {
        transform.Find("NaviLeft/White").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
    }

    /// <summary>
    /// Recolours the arrow and deselects this icon before selecting the icon one index lower on the
    /// same TimingLine.
    /// </summary>
    public void NaviLeft_Select()
    {
        transform.Find("NaviLeft/White").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
        eventIconScript.EventIconSelected(false);

        TimingLine timingLineScript = eventIconScript.GetTimingLine();

        EventIcon EventIconLinksvon = timingLineScript.GetEventIconScript(eventIconScript.GetIndex() - 1);
        EventIconLinksvon.EventIconSelected(true);
    }

    public void NaviRight_Down()
    {
        transform.Find("NaviRight/White").GetComponent<ColorSetter>().SetUnitySpriteColor(1);
    }

    public void NaviRight_Up()
    {
        transform.Find("NaviRight/White").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
    }

    /// <summary>
    /// Mirror of NaviLeft_Select, selecting the icon one index higher.
    /// </summary>
    public void NaviRight_Select()
    {
        transform.Find("NaviRight/White").GetComponent<ColorSetter>().SetUnitySpriteColor(3);
        eventIconScript.EventIconSelected(false);

        TimingLine timingLineScript = eventIconScript.GetTimingLine();

        EventIcon EventIconRechtsVon = timingLineScript.GetEventIconScript(eventIconScript.GetIndex() + 1);
        EventIconRechtsVon.EventIconSelected(true);
    }

    /// <summary>
    /// Lays the options out to the right of the parent when its local x is below 7, and mirrored to
    /// the left otherwise. Only the arrow on the side the row grows toward is moved. Each option's
    /// x is its centre: offset starts at 0.22, and every option adds 0.05 + 0.268. For LEFT, RIGHT
    /// and REMOVE this gives 0.538 and 0.856, then REMOVE adds an extra 0.268 for 1.442. NaviRight
    /// then lands at 1.442 + 0.268 + 0.05 + 0.1 = 1.86.
    /// </summary>
    public void PlaceOptionsAndNavis()  //Platziert die GUI Bausteine entsprechend dem Parent angeordnet, jeweils mit Pfeilchen links und rechts
    {
        float offset = 0;
        // Default arrow positions; these stay in place when the list is empty.
        transform.Find("NaviLeft").transform.localPosition = new Vector3(-0.37f, 0.35f, -0.3f);
        transform.Find("NaviRight").transform.localPosition = new Vector3(0.37f, 0.35f, -0.3f);

        if (transform.parent.localPosition.x < 7)
        {
            if (optionsListe.Count > 0)
            {
                offset += halfTypeDistance;

                for (int a = 0; a < optionsListe.Count; a++)
                {
                    offset += gapDistance;
                    offset += halfOptionDistance;

                    // A REMOVE option gets an extra half width of spacing, but only when it is not
                    // alone in the row.
                    if (optionsListe[a].IstOptionRemove() && optionsListe.Count > 1)
                    {
                        offset += halfOptionDistance;
                        print("hier");
                    }

                    optionsListe[a].transform.localPosition = new Vector3(offset, gapDistance, 0f);
                }

                transform.Find("NaviRight").transform.localPosition = new Vector3(offset + halfOptionDistance + gapDistance + halfNaviDistance, 0.35f, -0.3f);
            }
        }
        else
        {
            if (optionsListe.Count > 0)
            {
                offset += halfTypeDistance;

                for (int a = 0; a < optionsListe.Count; a++)
                {
                    offset += gapDistance;
                    offset += halfOptionDistance;

                    if (optionsListe[a].IstOptionRemove() && optionsListe.Count > 1)
                    {
                        offset += halfOptionDistance;
                    }

                    optionsListe[a].transform.localPosition = new Vector3(-offset, gapDistance, 0f);
                }

                transform.Find("NaviLeft").transform.localPosition = new Vector3(-(offset + halfOptionDistance + gapDistance + halfNaviDistance), 0.35f, -0.3f);
            }
        }
    }

    /// <summary>
    /// Both factories reparent the instance under "Options" and then reset its local scale to 1.
    /// This is needed because assigning transform.parent keeps world scale, which would otherwise
    /// distort the local scale.
    /// </summary>
    void optionErzeugenSpieler(OptionType par, SpielerWegpunkt refWegpunkt)
    {
        GameObject option = Instantiate(OptionPrefab, new Vector3(), Quaternion.identity);
        option.transform.parent = transform.Find("Options");
        optionsListe.Add(option.GetComponent<Option>());
        option.GetComponent<Option>().Init(par, refWegpunkt);
        option.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// Same as the player factory, but calls the drawing overload of Init, which sets FADE_ON or
    /// FADE_OFF and the initial highlight.
    /// </summary>
    void optionErzeugenDrawing(DrawElement refDrawElement, bool isStart, bool isFade_On, bool isActive)
    {
        GameObject option = Instantiate(OptionPrefab, new Vector3(), Quaternion.identity);
        option.transform.parent = transform.Find("Options");
        optionsListe.Add(option.GetComponent<Option>());
        option.GetComponent<Option>().Init(refDrawElement, isStart, isFade_On, isActive);
        option.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// Dims every option except REMOVE, whose colour is driven by its own press, release and
    /// disabled handling. Option_Down calls this before highlighting the newly chosen option.
    /// </summary>
    public void AlleOptionsVisibleDeselect()
    {
        foreach (Option op in optionsListe)
        {
            if (!op.IstOptionRemove())
            {
                op.OptionVisibleDeselect();
            }
        }
    }
}
