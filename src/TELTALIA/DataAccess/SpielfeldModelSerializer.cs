/*
 * Loads and saves a Spielfeld_DataModel as an XML file. Saving passes the whole model to
 * XMLSerializer.Serialize and writes the returned text in one call. Loading does not use that
 * serializer. It walks the file node by node with an XmlReader and compares element names to build
 * new objects for the Spieler, Puck, Cone, Tire, TireCart, Goal, GoalTiny, Stick, RinkDiv, line,
 * Square, Circle and DrawText lists and the Naechste counters. Each leaf value is read by a small
 * static helper that takes the element's text, drops one leading newline and converts it.
 * Deserialize only logs the path and forwards to Deserialize2, which owns the file stream and the
 * reader for the whole parse.
 */
using GALLANIX;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Xml;
using Debug = UnityEngine.Debug;

namespace TELTALIA.DataAccess
{
    /// <summary>
    /// Has no fields, so an instance keeps no state between calls. Each Serialize or Deserialize
    /// call works only on the path it is given, and one instance can be reused for any number of
    /// files.
    /// </summary>
    public class SpielfeldModelSerializer : ISpielfeldModelSerializer
    {
        #region Xml Serializer
        // Serialization
        public SpielfeldModelSerializer() { }


        /// <summary>
        /// Writes the model to path in one step. The text comes entirely from
        /// XMLSerializer.Serialize. Deserialize2 can only read it back if the element names and
        /// nesting in that text match the names Deserialize2 compares against, because any element
        /// it does not know is passed over.
        /// </summary>
        public void Serialize(string path, Spielfeld_DataModel model)
        {
            // File.WriteAllText creates the file or replaces an existing one completely, so no old
            // content remains. A missing directory or denied access throws to the caller before
            // the path is logged.
            System.IO.File.WriteAllText(path, XMLSerializer.Serialize(model));
            // Debug is aliased to UnityEngine.Debug in the usings, because System.Diagnostics also
            // defines a Debug class. The path therefore goes to the Unity log, and only after the
            // write has succeeded.
            Debug.Log(path);
        }
        #endregion

        #region Xml Deserializer
        // Deserialization
        public Spielfeld_DataModel Deserialize(string path)
        {
            // Logs the path before any file access, so the log shows which file was tried even
            // when opening or parsing it then throws.
            Debug.Log(path);
            // All parsing lives in Deserialize2. Any exception it throws passes through unchanged,
            // and a partly filled model is never returned to the caller.
            return Deserialize2(path);
        }

        /// <summary>
        /// Builds the model by a hand-written streaming parse. Every loop level calls reader.Read
        /// and compares reader.Name with the tags it knows. A matching leaf goes to a read helper;
        /// a matching container opens a nested loop that runs until that container's own end tag.
        /// Unknown elements are not skipped as a whole: the same loop visits their children, so a
        /// child whose name matches a known tag is taken as if it stood at that level. Element
        /// order inside a parent does not matter, and a repeated leaf overwrites the earlier value.
        /// </summary>
        public Spielfeld_DataModel Deserialize2(string path)
        {
            // FileMode.Open needs an existing file and throws FileNotFoundException otherwise. The
            // using block closes the stream on every exit, including when a parse helper throws
            // partway through the file.
            using (var fs = new FileStream(path, FileMode.Open))
            {
                // Created with default settings, so the whitespace between tags arrives as
                // separate nodes. Those nodes have an empty Name, match none of the checks below
                // and are stepped over by the next Read.
                using (XmlReader reader = XmlReader.Create(fs))
                {
                    // Any property whose element is missing from the file keeps the value a new
                    // Spielfeld_DataModel starts with. A list is replaced only when its container
                    // element appears.
                    var spielfeld = new Spielfeld_DataModel();
                    // Passes over the XML declaration, comments and anything else until it reaches
                    // a node named Spielfeld_DataModel.
                    while (reader.Read())
                    {
                        // Name is compared without checking NodeType. The first match is the root
                        // start tag, and after the inner loop has run there is nothing left for
                        // the outer loop to read.
                        if (reader.Name.Equals("Spielfeld_DataModel"))
                        {
                            // Reads to the end of the document instead of stopping at the root's
                            // end tag. When this Read returns false, the outer Read also returns
                            // false, so both loops end together.
                            while (reader.Read())
                            {
                                // After a helper returns, the reader stands on the element's own
                                // end tag, such as the end of Version. The later checks in this
                                // pass see that same name and match nothing else, and the next
                                // Read moves past it. If a helper left the reader on the start tag
                                // instead, the next Read would reach that end tag, match the name
                                // again and parse an empty value, which throws.
                                if (reader.Name.Equals("Version")) spielfeld.Version = readShort(reader);
                                // CamSetting is stored as an enum member name and parsed by
                                // readCameraSetting. An unknown name throws and stops the whole
                                // load.
                                if (reader.Name.Equals("CamSetting")) spielfeld.CamSetting = readCameraSetting(reader);

                                // Every list container below follows one pattern. It creates a new
                                // list and, unless the element is self-closing, loops until its
                                // own end tag. Inside, it builds one object per item element and
                                // adds the object once the item's end tag is reached.
                                if (reader.Name.Equals("SpielerListe"))
                                {
                                    // A second SpielerListe element would replace the list built
                                    // from the first one, so only the last occurrence is kept.
                                    spielfeld.SpielerListe = new List<Spieler_DataModel>();
                                    // Guards the whole while statement that follows. A
                                    // self-closing SpielerListe has no end tag to stop the loop,
                                    // so without this check the loop would run on through the
                                    // following siblings and consume them as list content. With
                                    // it, the list is left empty.
                                    if (!reader.IsEmptyElement)
                                    while (reader.Read())
                                    {
                                        // NodeType is tested because the start tag has the same
                                        // Name. Only the end tag ends the loop.
                                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("SpielerListe")) break;

                                        if (reader.Name.Equals("Spieler_DataModel"))
                                        {
                                            // A new Spieler_DataModel for each item element. It is
                                            // added only after its end tag, so all of its fields
                                            // and waypoints are set before it joins the list.
                                            var spieler = new Spieler_DataModel();
                                            while (reader.Read())
                                            {
                                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("Spieler_DataModel")) break;

                                                // The leaf fields may appear in any order.
                                                // SpielerID, Nummer and Block are 16-bit numbers,
                                                // and a value outside -32768 to 32767 throws.
                                                if(reader.Name.Equals("SpielerID")) spieler.SpielerID = readShort(reader);
                                                // SpielerPosition and DefaultSpeedSetting are read
                                                // as enum member names, and IstRechtsHaender as True
                                                // or False. Text that these helpers cannot convert
                                                // throws and stops the load.
                                                if (reader.Name.Equals("SpielerPosition")) spieler.SpielerPosition = readSpielerPosition(reader);
                                                if (reader.Name.Equals("Nummer")) spieler.Nummer = readShort(reader);
                                                if (reader.Name.Equals("Block")) spieler.Block = readShort(reader);
                                                if (reader.Name.Equals("DefaultSpeedSetting")) spieler.DefaultSpeedSetting = readSpeedSetting(reader);
                                                if (reader.Name.Equals("IstRechtsHaender")) spieler.IstRechtsHaender = readBoolean(reader);

                                                // A player's waypoints form a nested list. It has
                                                // the same self-closing guard and end-tag stop as
                                                // the outer lists, so an empty SpielerWegpunkte
                                                // gives an empty list.
                                                if (reader.Name.Equals("SpielerWegpunkte"))
                                                {
                                                    spieler.SpielerWegpunkte = new List<SpielerWegpunkt>();
                                                    if (!reader.IsEmptyElement)
                                                    while (reader.Read())
                                                    {
                                                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("SpielerWegpunkte")) break;

                                                        if (reader.Name.Equals("SpielerWegpunkt"))
                                                        {
                                                            // One SpielerWegpunkt per item. Position and
                                                            // SpielerEvent inside it are child containers read
                                                            // by their own loops; the other fields are leaves.
                                                            var wegpunkt = new SpielerWegpunkt();
                                                            while (reader.Read())
                                                            {
                                                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("SpielerWegpunkt")) break;

                                                                // Vorwaerts is a boolean and Index a 16-bit number.
                                                                // KoerperRotation and Timing go through readSingle,
                                                                // which accepts either a comma or a dot as the
                                                                // decimal separator.
                                                                if(reader.Name.Equals("Vorwaerts")) wegpunkt.Vorwaerts = readBoolean(reader);
                                                                if(reader.Name.Equals("Index")) wegpunkt.Index = readShort(reader);
                                                                if(reader.Name.Equals("KoerperRotation")) wegpunkt.KoerperRotation = readSingle(reader);
                                                                if(reader.Name.Equals("Timing")) wegpunkt.Timing = readSingle(reader);

                                                                // Any component missing from the Position element
                                                                // stays 0. For example, a Position holding x as 1,5
                                                                // and z as 2 with no y gives (1.5, 0, 2).
                                                                if (reader.Name.Equals("Position"))
                                                                {
                                                                    var x = 0f;
                                                                    var y = 0f;
                                                                    var z = 0f;
                                                                    while (reader.Read())
                                                                    {
                                                                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("Position")) break;

                                                                        if (reader.Name.Equals("x"))
                                                                        {
                                                                            x = readSingle(reader);
                                                                        }
                                                                        if (reader.Name.Equals("y")) y = readSingle(reader);
                                                                        if (reader.Name.Equals("z")) z = readSingle(reader);
                                                                    }
                                                                    // The vector is assigned only after the Position end
                                                                    // tag, so components that never appeared keep the 0
                                                                    // set above.
                                                                    wegpunkt.Position = new UnityEngine.Vector3(x, y, z);
                                                                }

                                                                // A waypoint gets a SpielerEvent only when this
                                                                // element is present. Otherwise the property keeps
                                                                // the value a new SpielerWegpunkt starts with.
                                                                if (reader.Name.Equals("SpielerEvent"))
                                                                {
                                                                    var spielerEvent = new SpielerEvent();
                                                                    while (reader.Read())
                                                                    {
                                                                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("SpielerEvent")) break;

                                                                        // BeteiligtePuckID, IconIndex and LinienIndex are
                                                                        // 16-bit numbers, BlickRotation is a float, and
                                                                        // OnIceEventType is parsed from its enum member
                                                                        // name.
                                                                        if (reader.Name.Equals("BeteiligtePuckID")) spielerEvent.BeteiligtePuckID = readShort(reader);
                                                                        if (reader.Name.Equals("BlickRotation")) spielerEvent.BlickRotation = readSingle(reader);
                                                                        if (reader.Name.Equals("IconIndex")) spielerEvent.IconIndex = readShort(reader);
                                                                        if (reader.Name.Equals("LinienIndex")) spielerEvent.LinienIndex = readShort(reader);
                                                                        if (reader.Name.Equals("OnIceEventType")) spielerEvent.OnIceEventType = readOnIceEventType(reader);
                                                                    }
                                                                    // Assigned after the SpielerEvent end tag, so the
                                                                    // event is complete when it is attached to the
                                                                    // waypoint.
                                                                    wegpunkt.SpielerEvent = spielerEvent;
                                                                }

                                                            }
                                                            // Added after the SpielerWegpunkt end tag, so the
                                                            // waypoints keep their file order in the list.
                                                            spieler.SpielerWegpunkte.Add(wegpunkt);
                                                        }
                                                    }
                                                }
                                            }
                                            // Players also keep the order in which they appear in
                                            // the file.
                                            spielfeld.SpielerListe.Add(spieler);
                                        }
                                    }
                                }

                                // Pucks nest three list levels deep. PuckListe holds
                                // Puck_DataModel items, each with a PuckAnimationen list of
                                // PuckAnimation items, each with a Wegpunkte list of PuckWegpunkt
                                // items.
                                if (reader.Name.Equals("PuckListe"))
                                {
                                    spielfeld.PuckListe = new List<Puck_DataModel>();
                                    if (!reader.IsEmptyElement)
                                    while (reader.Read())
                                    {
                                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("PuckListe")) break;
                                        // A new puck is created on every node this loop visits.
                                        // Only the one created in the pass that meets a
                                        // Puck_DataModel start tag is filled and added; the others
                                        // are dropped at the end of their pass.
                                        var puck = new Puck_DataModel();

                                        if (reader.Name.Equals("Puck_DataModel"))
                                        {
                                            while (reader.Read())
                                            {
                                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("Puck_DataModel")) break;
                                                // PuckID is a 16-bit number. StartX and StartZ go
                                                // through readSingle, so 0,25 and 0.25 both give
                                                // 0.25.
                                                if (reader.Name.Equals("PuckID")) puck.PuckID = readShort(reader);
                                                if (reader.Name.Equals("StartX")) puck.StartX = readSingle(reader);
                                                if (reader.Name.Equals("StartZ")) puck.StartZ = readSingle(reader);

                                                if (reader.Name.Equals("PuckAnimationen"))
                                                {
                                                    // A self-closing PuckAnimationen leaves the puck
                                                    // with an empty animation list, because of the guard
                                                    // below.
                                                    puck.PuckAnimationen = new List<PuckAnimation>();
                                                    if (!reader.IsEmptyElement)
                                                    while (reader.Read())
                                                    {
                                                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("PuckAnimationen")) break;

                                                        if (reader.Name.Equals("PuckAnimation"))
                                                        {
                                                            // Index, LinienIndex and PuckAnimationType are the
                                                            // leaves of an animation. The type is an enum member
                                                            // name, and an unknown value throws.
                                                            var animation = new PuckAnimation();
                                                            while (reader.Read())
                                                            {
                                                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("PuckAnimation")) break;

                                                                if (reader.Name.Equals("Index")) animation.Index = readShort(reader);
                                                                if (reader.Name.Equals("LinienIndex")) animation.LinienIndex = readShort(reader);
                                                                if (reader.Name.Equals("PuckAnimationType")) animation.PuckAnimationType = readPuckAnimationType(reader);

                                                                if (reader.Name.Equals("Wegpunkte"))
                                                                {
                                                                    // Same self-closing guard as the other lists, so an
                                                                    // animation may have an empty waypoint list.
                                                                    animation.Wegpunkte = new List<PuckWegpunkt>();
                                                                    if (!reader.IsEmptyElement)
                                                                    while (reader.Read())
                                                                    {
                                                                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("Wegpunkte")) break;

                                                                        if (reader.Name.Equals("PuckWegpunkt"))
                                                                        {
                                                                            // This is a PuckWegpunkt, separate from the
                                                                            // player-waypoint variable of the same name. Each is
                                                                            // scoped to its own block.
                                                                            var wegpunkt = new PuckWegpunkt();
                                                                            while (reader.Read())
                                                                            {
                                                                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("PuckWegpunkt")) break;

                                                                                // BeteiligterSpielerID, Index and
                                                                                // SpielerWegpunktIndex are 16-bit numbers and Timing
                                                                                // is a float. Position is read the same way as for
                                                                                // player waypoints, with missing components left at
                                                                                // 0.
                                                                                if (reader.Name.Equals("BeteiligterSpielerID")) wegpunkt.BeteiligterSpielerID = readShort(reader);
                                                                                if (reader.Name.Equals("Index")) wegpunkt.Index = readShort(reader);
                                                                                if (reader.Name.Equals("Position"))
                                                                                {
                                                                                    var x = 0f;
                                                                                    var y = 0f;
                                                                                    var z = 0f;
                                                                                    while (reader.Read())
                                                                                    {
                                                                                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("Position")) break;

                                                                                        if (reader.Name.Equals("x"))
                                                                                        {
                                                                                            x = readSingle(reader);
                                                                                        }
                                                                                        if (reader.Name.Equals("y")) y = readSingle(reader);
                                                                                        if (reader.Name.Equals("z")) z = readSingle(reader);

                                                                                    }
                                                                                    // Set after the Position end tag. The
                                                                                    // SpielerWegpunktIndex and Timing checks below then
                                                                                    // see the name Position and do not match in this
                                                                                    // pass.
                                                                                    wegpunkt.Position = new UnityEngine.Vector3(x, y, z);
                                                                                }
                                                                                if (reader.Name.Equals("SpielerWegpunktIndex")) wegpunkt.SpielerWegpunktIndex = readShort(reader);
                                                                                if (reader.Name.Equals("Timing")) wegpunkt.Timing = readSingle(reader);
                                                                            }
                                                                            // Added after the PuckWegpunkt end tag, which keeps
                                                                            // the waypoints in file order.
                                                                            animation.Wegpunkte.Add(wegpunkt);
                                                                        }

                                                                    }
                                                                }
                                                            }
                                                            // An animation joins the puck only after its own end
                                                            // tag, so its waypoint list is complete by then.
                                                            puck.PuckAnimationen.Add(animation);
                                                        }
                                                    }
                                                }
                                            }
                                            // The puck is added after its end tag, with all its
                                            // animations already attached.
                                            spielfeld.PuckListe.Add(puck);
                                        }
                                    }
                                }

                                // The object lists from here through RinkDivListe share one shape:
                                // an ID read as a 16-bit number and StartX and StartZ read as
                                // floats. Goal, GoalTiny, Stick and RinkDiv items add a Rotation
                                // float.
                                if (reader.Name.Equals("ConeListe"))
                                {
                                    spielfeld.ConeListe = new List<Cone_DataModel>();
                                    if (!reader.IsEmptyElement)
                                    while (reader.Read())
                                    {
                                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("ConeListe")) break;
                                        if (reader.Name.Equals("Cone_DataModel"))
                                        {
                                            // Fields missing from a Cone_DataModel item keep the
                                            // values a new instance starts with.
                                            var cone = new Cone_DataModel();
                                            while (reader.Read())
                                            {
                                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("Cone_DataModel")) break;

                                                if (reader.Name.Equals("ConeID")) cone.ConeID = readShort(reader);
                                                if (reader.Name.Equals("StartX")) cone.StartX = readSingle(reader);
                                                if (reader.Name.Equals("StartZ")) cone.StartZ = readSingle(reader);
                                            }
                                            // Cones are added in file order after each item's end
                                            // tag.
                                            spielfeld.ConeListe.Add(cone);
                                        }
                                    }
                                }


                                // Tire items have the same three fields as cones and go into their
                                // own list.
                                if (reader.Name.Equals("TireListe"))
                                {
                                    spielfeld.TireListe = new List<Tire_DataModel>();
                                    if (!reader.IsEmptyElement)
                                    while (reader.Read())
                                    {
                                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("TireListe")) break;
                                        if (reader.Name.Equals("Tire_DataModel"))
                                        {
                                            var tire = new Tire_DataModel();
                                            while (reader.Read())
                                            {
                                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("Tire_DataModel")) break;

                                                if(reader.Name.Equals("TireID")) tire.TireID = readShort(reader);
                                                if(reader.Name.Equals("StartX")) tire.StartX = readSingle(reader);
                                                if(reader.Name.Equals("StartZ")) tire.StartZ = readSingle(reader);
                                            }
                                            spielfeld.TireListe.Add(tire);
                                        }
                                    }
                                }

                                // TireCart items are read exactly like tires, with TireCartID as
                                // the ID.
                                if (reader.Name.Equals("TireCartListe"))
                                {
                                    spielfeld.TireCartListe = new List<TireCart_DataModel>();
                                    if (!reader.IsEmptyElement)
                                    while (reader.Read())
                                    {
                                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("TireCartListe")) break;
                                        if (reader.Name.Equals("TireCart_DataModel"))
                                        {
                                            var tireCart = new TireCart_DataModel();
                                            while (reader.Read())
                                            {
                                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("TireCart_DataModel")) break;

                                                if(reader.Name.Equals("TireCartID")) tireCart.TireCartID = readShort(reader);
                                                if(reader.Name.Equals("StartX")) tireCart.StartX = readSingle(reader);
                                                if(reader.Name.Equals("StartZ")) tireCart.StartZ = readSingle(reader);
                                            }
                                        spielfeld.TireCartListe.Add(tireCart);
                                        }
                                    }
                                }


                                // Goal items add a Rotation float to the ID and start position.
                                // Rotation goes through readSingle, so 90,5 gives 90.5.
                                if (reader.Name.Equals("GoalListe"))
                                {
                                    spielfeld.GoalListe = new List<Goal_DataModel>();
                                    if (!reader.IsEmptyElement)
                                    while (reader.Read())
                                    {
                                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("GoalListe")) break;
                                        if (reader.Name.Equals("Goal_DataModel"))
                                        {
                                            var goal = new Goal_DataModel();
                                            while (reader.Read())
                                            {
                                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("Goal_DataModel")) break;

                                                if(reader.Name.Equals("GoalID")) goal.GoalID = readShort(reader);
                                                if(reader.Name.Equals("StartX")) goal.StartX = readSingle(reader);
                                                if(reader.Name.Equals("StartZ")) goal.StartZ = readSingle(reader);
                                                if(reader.Name.Equals("Rotation")) goal.Rotation = readSingle(reader);
                                            }
                                            spielfeld.GoalListe.Add(goal);
                                        }
                                    }
                                }

                                // GoalTiny items have the same four fields as Goal items but go
                                // into their own list.
                                if (reader.Name.Equals("GoalTinyListe"))
                                {
                                    spielfeld.GoalTinyListe = new List<GoalTiny_DataModel>();
                                    if (!reader.IsEmptyElement)
                                    while (reader.Read())
                                    {
                                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("GoalTinyListe")) break;
                                        if (reader.Name.Equals("GoalTiny_DataModel"))
                                        {
                                            var goal = new GoalTiny_DataModel();
                                            while (reader.Read())
                                            {
                                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("GoalTiny_DataModel")) break;

                                                if(reader.Name.Equals("GoalTinyID")) goal.GoalTinyID = readShort(reader);
                                                if(reader.Name.Equals("StartX")) goal.StartX = readSingle(reader);
                                                if(reader.Name.Equals("StartZ")) goal.StartZ = readSingle(reader);
                                                if(reader.Name.Equals("Rotation")) goal.Rotation = readSingle(reader);
                                            }
                                            spielfeld.GoalTinyListe.Add(goal);
                                        }
                                    }
                                }


                                // Stick items carry an ID, start position and Rotation, read the
                                // same way as goals.
                                if (reader.Name.Equals("StickListe"))
                                {
                                    spielfeld.StickListe = new List<Stick_DataModel>();
                                    if (!reader.IsEmptyElement)
                                    while (reader.Read())
                                    {
                                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("StickListe")) break;
                                        if (reader.Name.Equals("Stick_DataModel"))
                                        {
                                            var stick = new Stick_DataModel();
                                            while (reader.Read())
                                            {
                                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("Stick_DataModel")) break;

                                                if(reader.Name.Equals("StickID")) stick.StickID = readShort(reader);
                                                if(reader.Name.Equals("StartX")) stick.StartX = readSingle(reader);
                                                if(reader.Name.Equals("StartZ")) stick.StartZ = readSingle(reader);
                                                if(reader.Name.Equals("Rotation")) stick.Rotation = readSingle(reader);
                                            }
                                            spielfeld.StickListe.Add(stick);
                                        }
                                    }
                                }



                                // RinkDiv items are the last of the simple object lists and follow
                                // the Goal layout.
                                if (reader.Name.Equals("RinkDivListe"))
                                {
                                    spielfeld.RinkDivListe = new List<RinkDiv_DataModel>();
                                    if (!reader.IsEmptyElement)
                                    while (reader.Read())
                                    {
                                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("RinkDivListe")) break;
                                        if (reader.Name.Equals("RinkDiv_DataModel"))
                                        {
                                            var rinkDiv = new RinkDiv_DataModel();
                                            while (reader.Read())
                                            {
                                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("RinkDiv_DataModel")) break;

                                                if(reader.Name.Equals("RinkDivID")) rinkDiv.RinkDivID = readShort(reader);
                                                if(reader.Name.Equals("StartX")) rinkDiv.StartX = readSingle(reader);
                                                if(reader.Name.Equals("StartZ")) rinkDiv.StartZ = readSingle(reader);
                                                if(reader.Name.Equals("Rotation")) rinkDiv.Rotation = readSingle(reader);
                                            }
                                            spielfeld.RinkDivListe.Add(rinkDiv);
                                        }
                                    }
                                }

                                // The drawing lists for StraightLine, Square, Circle and DrawText
                                // items share the DrawingID, Size, Color, Fill, timing, fade and
                                // ShowOnExit fields. Size and Color are 16-bit numbers, and the
                                // flags are read through readBoolean.
                                if(reader.Name.Equals("LinieListe"))
                                {
                                    spielfeld.LinieListe = new List<StraightLine_DataModel>();
                                    if (!reader.IsEmptyElement)
                                    while (reader.Read())
                                    {
                                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("LinieListe")) break;
                                        if (reader.Name.Equals("StraightLine_DataModel"))
                                        {
                                            var straightLine = new StraightLine_DataModel();
                                            while (reader.Read())
                                            {
                                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("StraightLine_DataModel")) break;

                                                if(reader.Name.Equals("DrawingID")) straightLine.DrawingID = readShort(reader);
                                                if(reader.Name.Equals("Size")) straightLine.Size = readShort(reader);
                                                if(reader.Name.Equals("Color")) straightLine.Color = readShort(reader);
                                                if(reader.Name.Equals("Fill")) straightLine.Fill = readBoolean(reader);
                                                if(reader.Name.Equals("EndTimingHasBeenEdited")) straightLine.EndTimingHasBeenEdited = readBoolean(reader);
                                                // StartTiming and EndTiming are floats.
                                                // EndTimingHasBeenEdited is a separate flag, read as
                                                // True or False in any letter case.
                                                if(reader.Name.Equals("StartTiming")) straightLine.StartTiming = readSingle(reader);
                                                if(reader.Name.Equals("EndTiming")) straightLine.EndTiming = readSingle(reader);
                                                if(reader.Name.Equals("StartFade")) straightLine.StartFade = readBoolean(reader);
                                                if(reader.Name.Equals("EndFade")) straightLine.EndFade = readBoolean(reader);
                                                if(reader.Name.Equals("ShowOnExit")) straightLine.ShowOnExit = readBoolean(reader);
                                                // A line is stored as two end points, StartX/StartZ
                                                // and EndX/EndZ, each read through readSingle.
                                                // StartArrow and EndArrow are one boolean per end.
                                                if(reader.Name.Equals("StartX")) straightLine.StartX = readSingle(reader);
                                                if(reader.Name.Equals("StartZ")) straightLine.StartZ = readSingle(reader);
                                                if(reader.Name.Equals("EndX")) straightLine.EndX = readSingle(reader);
                                                if(reader.Name.Equals("EndZ")) straightLine.EndZ = readSingle(reader);
                                                if(reader.Name.Equals("StartArrow")) straightLine.StartArrow = readBoolean(reader);
                                                if(reader.Name.Equals("EndArrow")) straightLine.EndArrow = readBoolean(reader);
                                            }
                                            spielfeld.LinieListe.Add(straightLine);
                                        }
                                    }
                                }

                                if(reader.Name.Equals("SquareListe"))
                                {
                                    spielfeld.SquareListe = new List<Square_DataModel>();
                                    if (!reader.IsEmptyElement)
                                    while (reader.Read())
                                    {
                                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("SquareListe")) break;
                                        if (reader.Name.Equals("Square_DataModel"))
                                        {
                                            var square = new Square_DataModel();
                                            while (reader.Read())
                                            {
                                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("Square_DataModel")) break;

                                                if(reader.Name.Equals("DrawingID")) square.DrawingID = readShort(reader);
                                                if(reader.Name.Equals("Size")) square.Size = readShort(reader);
                                                if(reader.Name.Equals("Color")) square.Color = readShort(reader);
                                                if(reader.Name.Equals("Fill")) square.Fill = readBoolean(reader);
                                                if (reader.Name.Equals("EndTimingHasBeenEdited")) square.EndTimingHasBeenEdited = readBoolean(reader);
                                                if(reader.Name.Equals("StartTiming")) square.StartTiming = readSingle(reader);
                                                if(reader.Name.Equals("EndTiming")) square.EndTiming = readSingle(reader);
                                                if(reader.Name.Equals("StartFade")) square.StartFade = readBoolean(reader);
                                                if(reader.Name.Equals("EndFade")) square.EndFade = readBoolean(reader);
                                                if(reader.Name.Equals("ShowOnExit")) square.ShowOnExit = readBoolean(reader);
                                                // Corners is always allocated with exactly four
                                                // entries, whatever the file holds. Each Vector2
                                                // child fills the entry at counter, and counter
                                                // moves on at that child's end tag.
                                                if (reader.Name.Equals("Corners"))
                                                {
                                                    // Entries the file does not write stay (0, 0). Three
                                                    // Vector2 items fill indexes 0 to 2 and leave index
                                                    // 3 at zero. A fifth Vector2 would index past the
                                                    // end and throw IndexOutOfRangeException.
                                                    square.Corners = new UnityEngine.Vector2[4];
                                                    int counter = 0;
                                                    float x = 0f;
                                                    float y = 0f;
                                                    while (reader.Read())
                                                    {
                                                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("Corners")) break;
                                                        if (reader.Name.Equals("Vector2"))
                                                        {
                                                            while (reader.Read())
                                                            {
                                                                if (reader.Name.Equals("x"))
                                                                {
                                                                    x = (readSingle(reader));
                                                                    // Writing the field straight into the array element
                                                                    // works because Vector2 is a struct and an array
                                                                    // element is a variable. The same assignment through
                                                                    // a List indexer would not compile.
                                                                    square.Corners[counter].x = x;
                                                                }
                                                                if (reader.Name.Equals("y"))
                                                                {
                                                                    y = (readSingle(reader));
                                                                    square.Corners[counter].y = y;
                                                                }

                                                                // The end check comes after the x and y checks.
                                                                // Because counter moves only here, x and y in either
                                                                // order land in the same entry.
                                                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("Vector2"))
                                                                {
                                                                    counter++;
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            // The square is added with whatever Corners it has. If
                                            // no Corners element appeared, that property keeps the
                                            // value a new Square_DataModel starts with.
                                            spielfeld.SquareListe.Add(square);
                                        }
                                    }
                                }

                                if (reader.Name.Equals("CircleListe"))
                                {
                                    spielfeld.CircleListe = new List<Circle_DataModel>();
                                    if (!reader.IsEmptyElement)
                                    while (reader.Read())
                                    {
                                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("CircleListe")) break;
                                        if (reader.Name.Equals("Circle_DataModel"))
                                        {
                                            // Circle items share the drawing fields with squares.
                                            // Their four points come from an Edges element instead
                                            // of Corners.
                                            var circle = new Circle_DataModel();
                                            while (reader.Read())
                                            {
                                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("Circle_DataModel")) break;

                                                if(reader.Name.Equals("DrawingID")) circle.DrawingID = readShort(reader);
                                                if(reader.Name.Equals("Size")) circle.Size = readShort(reader);
                                                if(reader.Name.Equals("Color")) circle.Color = readShort(reader);
                                                if(reader.Name.Equals("Fill")) circle.Fill = readBoolean(reader);
                                                if (reader.Name.Equals("EndTimingHasBeenEdited")) circle.EndTimingHasBeenEdited = readBoolean(reader);
                                                if(reader.Name.Equals("StartTiming")) circle.StartTiming = readSingle(reader);
                                                if(reader.Name.Equals("EndTiming")) circle.EndTiming = readSingle(reader);
                                                if(reader.Name.Equals("StartFade")) circle.StartFade = readBoolean(reader);
                                                if(reader.Name.Equals("EndFade")) circle.EndFade = readBoolean(reader);
                                                if(reader.Name.Equals("ShowOnExit")) circle.ShowOnExit = readBoolean(reader);
                                                if (reader.Name.Equals("Edges"))
                                                {
                                                    // Edges follows the same fixed four-entry rule as
                                                    // Corners: unwritten entries stay (0, 0), and a
                                                    // fifth Vector2 throws IndexOutOfRangeException.
                                                    circle.Edges = new UnityEngine.Vector2[4];
                                                    int counter = 0;
                                                    float x = 0f;
                                                    float y = 0f;
                                                    while (reader.Read())
                                                    {
                                                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("Edges")) break;
                                                        if (reader.Name.Equals("Vector2"))
                                                        {
                                                            while (reader.Read())
                                                            {
                                                                if (reader.Name.Equals("x"))
                                                                {
                                                                    x = (readSingle(reader));
                                                                    circle.Edges[counter].x = x;
                                                                }
                                                                if (reader.Name.Equals("y"))
                                                                {
                                                                    y = (readSingle(reader));
                                                                    circle.Edges[counter].y = y;
                                                                }

                                                                // Traced: the first Vector2 writes Edges[0] and
                                                                // counter becomes 1 at its end tag. The second
                                                                // writes Edges[1], and so on up to Edges[3].
                                                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("Vector2"))
                                                                {
                                                                    counter++;
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            spielfeld.CircleListe.Add(circle);
                                        }
                                    }
                                }
                                
                                // DrawText items add Text, StartX, StartZ, Rotation and Bold to
                                // the shared drawing fields.
                                if(reader.Name.Equals("TextListe"))
                                {
                                    spielfeld.TextListe = new List<DrawText_DataModel>();
                                    if (!reader.IsEmptyElement)
                                    while (reader.Read())
                                    {
                                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("TextListe")) break;
                                        if (reader.Name.Equals("DrawText_DataModel"))
                                        {
                                            var drawText = new DrawText_DataModel();
                                            while (reader.Read())
                                            {
                                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("DrawText_DataModel")) break;

                                                if(reader.Name.Equals("DrawingID")) drawText.DrawingID = readShort(reader);
                                                if(reader.Name.Equals("Size")) drawText.Size = readShort(reader);
                                                if(reader.Name.Equals("Color")) drawText.Color = readShort(reader);
                                                if(reader.Name.Equals("Fill")) drawText.Fill = readBoolean(reader);
                                                if(reader.Name.Equals("EndTimingHasBeenEdited")) drawText.EndTimingHasBeenEdited = readBoolean(reader);
                                                if(reader.Name.Equals("StartTiming")) drawText.StartTiming = readSingle(reader);
                                                if(reader.Name.Equals("EndTiming")) drawText.EndTiming = readSingle(reader);
                                                if(reader.Name.Equals("StartFade")) drawText.StartFade = readBoolean(reader);
                                                if(reader.Name.Equals("EndFade")) drawText.EndFade = readBoolean(reader);
                                                if(reader.Name.Equals("ShowOnExit")) drawText.ShowOnExit = readBoolean(reader);
                                                // Text goes through readString. It keeps the text as
                                                // read, apart from one leading newline, so inner
                                                // line breaks and trailing spaces are preserved. A
                                                // self-closing Text gives an empty string instead of
                                                // throwing.
                                                if(reader.Name.Equals("Text")) drawText.Text = readString(reader);
                                                if(reader.Name.Equals("StartX")) drawText.StartX = readSingle(reader);
                                                if(reader.Name.Equals("StartZ")) drawText.StartZ = readSingle(reader);
                                                if(reader.Name.Equals("Rotation")) drawText.Rotation = readSingle(reader);
                                                if(reader.Name.Equals("Bold")) drawText.Bold = readBoolean(reader);
                                            }
                                            spielfeld.TextListe.Add(drawText);
                                        }
                                    }
                                }
                                
                                // The Naechste counters are single leaves of the root. Like the
                                // other root fields, they are picked up wherever they stand among
                                // the lists, before or after them.
                                if(reader.Name.Equals("NaechsteSpielerID")) spielfeld.NaechsteSpielerID = readShort(reader);
                                if(reader.Name.Equals("NaechsteConeID")) spielfeld.NaechsteConeID = readShort(reader);
                                if(reader.Name.Equals("NaechsteTireID")) spielfeld.NaechsteTireID = readShort(reader);
                                if(reader.Name.Equals("NaechsteTireCartID")) spielfeld.NaechsteTireCartID = readShort(reader);
                                if(reader.Name.Equals("NaechsteGoalID")) spielfeld.NaechsteGoalID = readShort(reader);
                                if(reader.Name.Equals("NaechsteGoalTinyID")) spielfeld.NaechsteGoalTinyID = readShort(reader);
                                if(reader.Name.Equals("NaechsteStickID")) spielfeld.NaechsteStickID = readShort(reader);
                                if(reader.Name.Equals("NaechsteRinkDivID")) spielfeld.NaechsteRinkDivID = readShort(reader);
                                if(reader.Name.Equals("NaechstePuckID")) spielfeld.NaechstePuckID = readShort(reader);
                                if(reader.Name.Equals("NaechsteLineID")) spielfeld.NaechsteLineID = readShort(reader);
                                if(reader.Name.Equals("NaechsteSquareID")) spielfeld.NaechsteSquareID = readShort(reader);
                                if (reader.Name.Equals("NaechsteCircleID")) spielfeld.NaechsteCircleID = readShort(reader);
                                if(reader.Name.Equals("NaechsteTextID")) spielfeld.NaechsteTextID = readShort(reader);
                            }
                        }
                    }
                    // Closes the reader before returning. The using blocks dispose the reader and
                    // stream again on the way out, and they also cover the paths where a helper
                    // throws.
                    reader.Close();
                    // A model is returned even if no Spielfeld_DataModel element was found. In
                    // that case it is just a new, unfilled instance.
                    return spielfeld;
                }
            }
        }

        /// <summary>
        /// Returns the element's text unconverted. It is the only helper that cannot throw on an
        /// empty value.
        /// </summary>
        private static string readString(XmlReader reader)
        {
            // On a start tag, ReadString joins the element's text and whitespace and stops at the
            // next markup, normally the element's own end tag, leaving the reader there. For a
            // self-closing element it returns an empty string.
            string s = reader.ReadString();
            if (s.Length >= 1)
            {
                // Only a newline at position 0 is removed, and only one of them: a newline
                // followed by abc becomes abc, two newlines then abc keep one newline, and leading
                // spaces stay. The Length check keeps s[0] from throwing on an empty string.
                if(s[0] == '\n') s = s.Remove(0,1);
            }
            return s;
        }
        
        /// <summary>
        /// Reads a 16-bit number. The range is -32768 to 32767, and 40000 throws OverflowException.
        /// </summary>
        private static short readShort(XmlReader reader)
        {
            string s = reader.ReadString();
            if (s.Length >= 1)
            {
                if(s[0] == '\n') s = s.Remove(0,1);
            }
            // Convert.ToInt16 allows surrounding whitespace and a leading sign but no decimal
            // point: 7 gives 7, while 7.0 or an empty value throws FormatException.
            return Convert.ToInt16(s);
        }

        /// <summary>
        /// Same steps as readShort but with the 32-bit range, so values up to 2147483647 fit.
        /// </summary>
        private static int readInt(XmlReader reader)
        {
            string s = reader.ReadString();
            if (s.Length >= 1)
            {
                if (s[0] == '\n') s = s.Remove(0, 1);
            }
            return Convert.ToInt32(s);
        }

        /// <summary>
        /// Reads a float that may use either a comma or a dot as the decimal separator.
        /// </summary>
        private static float readSingle(XmlReader reader)
        {
            string s = reader.ReadString();
            if (s.Length >= 1)
            {
                if (s[0] == '\n') s = s.Remove(0, 1);
            }
            // The comma becomes a dot and the invariant culture is used, so 3,75 and 3.75 both
            // give 3.75f on any machine. A value with both separators, such as 1.234,5, turns into
            // 1.234.5 and throws FormatException.
            return Convert.ToSingle(s.Replace(',', '.'), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a flag stored as True or False.
        /// </summary>
        private static bool readBoolean(XmlReader reader)
        {
            string s = reader.ReadString();
            if (s.Length >= 1)
            {
                if (s[0] == '\n') s = s.Remove(0, 1);
            }
            // Convert.ToBoolean accepts True or False in any letter case, with surrounding
            // whitespace. 1, 0 or an empty value throws FormatException.
            return Convert.ToBoolean(s);
        }

        /// <summary>
        /// Enum.Parse matches member names case-sensitively. It also accepts a numeric string and
        /// casts it without checking that the number is a defined member.
        /// </summary>
        private static SpielerPosition readSpielerPosition(XmlReader reader)
        {
            string s = reader.ReadString();
            if (s.Length >= 1)
            {
                if (s[0] == '\n') s = s.Remove(0, 1);
            }
            // An unknown name throws ArgumentException, which ends the whole Deserialize2 call.
            return (SpielerPosition)Enum.Parse(typeof(SpielerPosition), s);
        }

        /// <summary>
        /// Same parse as readSpielerPosition but for OnIceEventType, used only inside SpielerEvent.
        /// </summary>
        private static OnIceEventType readOnIceEventType(XmlReader reader)
        {
            string s = reader.ReadString();
            if (s.Length >= 1)
            {
                if (s[0] == '\n') s = s.Remove(0, 1);
            }
            return (OnIceEventType)Enum.Parse(typeof(OnIceEventType), s);
        }

        /// <summary>
        /// Parses the PuckAnimationType of each PuckAnimation by member name. An unknown value
        /// throws ArgumentException.
        /// </summary>
        private static PuckAnimationType readPuckAnimationType(XmlReader reader)
        {
            string s = reader.ReadString();
            if (s.Length >= 1)
            {
                if (s[0] == '\n') s = s.Remove(0, 1);
            }
            return (PuckAnimationType)Enum.Parse(typeof(PuckAnimationType), s);
        }

        /// <summary>
        /// Parses the root's CamSetting by member name with the same case-sensitive rule.
        /// </summary>
        private static CameraSetting readCameraSetting(XmlReader reader)
        {
            string s = reader.ReadString();
            if (s.Length >= 1)
            {
                if (s[0] == '\n') s = s.Remove(0, 1);
            }
            return (CameraSetting)Enum.Parse(typeof(CameraSetting), s);
        }

        /// <summary>
        /// Parses a player's DefaultSpeedSetting. An empty value throws ArgumentException, so the
        /// element must hold a name or a number.
        /// </summary>
        private static SpeedSetting readSpeedSetting(XmlReader reader)
        {
            string s = reader.ReadString();
            if (s.Length >= 1)
            {
                if (s[0] == '\n') s = s.Remove(0, 1);
            }
            return (SpeedSetting)Enum.Parse(typeof(SpeedSetting), s);
        }
        #endregion
    }
}
