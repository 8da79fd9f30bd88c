#define D2D

using SharpDX;
using System;
using System.Diagnostics.Eventing.Reader;
using System.Xml;
using Ixmebex.Helpers;

namespace Ixmebex.UI
{
  /// <summary>
  /// A class to define a path between two objects
  /// </summary>
  class StaticPath
  {
    /// <summary>
    /// These are the global variables for all Cross objects (path)
    /// </summary>
    #region Global variables

    /// <summary>
    /// Path unique ID. This is calculated as a function of the source and destination
    /// IDs
    /// </summary>
    public Int64 UID
    {
      get;
      set;
    }

    /// <summary>
    /// Path source object ID. We can only have one source and many destinations
    /// </summary>
    public Int64 SourceUID
    {
      get;
      set;
    }

    /// <summary>
    /// Source object type
    /// </summary>
    public ObjectType SourceType
    {
      get;
      set;
    }

    /// <summary>
    /// Path destination Id
    /// </summary>
    public Int64 DestinationUID
    {
      get;
      set;
    }

    /// <summary>
    /// Destination object type
    /// </summary>
    public ObjectType DestinationType
    {
      get;
      set;
    }

    /// <summary>
    /// The local path style. Predefined path styles are in the StyleManager
    /// </summary>
    public AcousticPathState DisplayState
    {
      get;
      set;
    }

    /// <summary>
    /// New rendering property
    /// </summary>
    public float LineWidth
    {
      get;
      set;
    }

    /// <summary>
    /// Sets the flag to show the arrow at the destination
    /// </summary>
    public bool ShowArrow
    {
      get;
      set;
    }

    #endregion

    /// <summary>
    /// These are the standard constructors
    /// </summary>
    #region Constructors

    /// <summary>
    /// Init constructor
    /// </summary>
    public StaticPath()
    {
      // A UID of -1 means none has been assigned yet. PulsedAcousticPath always passes -1 to the
      // base constructor.
      UID = -1;
      SourceUID = -1;
      SourceType = ObjectType.None;
      DestinationUID = -1;
      DestinationType = ObjectType.None;
      DisplayState = AcousticPathState.Information;
      // These defaults match the fallbacks used in LoadXML, so a default path saves and reloads
      // unchanged.
      LineWidth = 1.0f;
      ShowArrow = false;
    }

    /// <summary>
    /// Primary constructor
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="srcUID"></param>
    /// <param name="srcType"></param>
    /// <param name="dstUID"></param>
    /// <param name="dstType"></param>
    /// <param name="state"></param>
    /// <param name="bShowArrow"></param>
    public StaticPath(Int64 uid, Int64 srcUID, ObjectType srcType, Int64 dstUID, ObjectType dstType, AcousticPathState state, float lineWidth, bool bShowArrow)
    {
      UID = uid;
      SourceUID = srcUID;
      SourceType = srcType;
      DestinationUID = dstUID;
      DestinationType = dstType;
      DisplayState = state;
      LineWidth = lineWidth;
      ShowArrow = bShowArrow;
    }

    #endregion

    /// <summary>
    /// This writes the path config data out to a suitable XML fromat
    /// </summary>
    public void SaveXML(ref XmlDocument doc, ref XmlElement e, string sName)
    {
      // The element is attached to e only once all attributes are written. A failed write leaves
      // the parent untouched.
      XmlElement childElement = doc.CreateElement(sName);

      try
      {
        XMLHelper.SaveAttribute(ref doc, ref childElement, "UID", UID);
        XMLHelper.SaveAttribute(ref doc, ref childElement, "SourceUID", SourceUID);
        XMLHelper.SaveEnumAttribute<ObjectType>(ref doc, ref childElement, "SourceType", SourceType);
        XMLHelper.SaveAttribute(ref doc, ref childElement, "DestinationUID", DestinationUID);
        XMLHelper.SaveEnumAttribute<ObjectType>(ref doc, ref childElement, "DestinationType", DestinationType);
        XMLHelper.SaveEnumAttribute<AcousticPathState>(ref doc, ref childElement, "DisplayState", DisplayState);
        // LineWidth is written as a double attribute, and LoadXML casts it back to float. Both
        // sides must use the same attribute type.
        XMLHelper.SaveAttribute(ref doc, ref childElement, "LineWidth", (double)LineWidth);
        XMLHelper.SaveAttribute(ref doc, ref childElement, "ShowArrow", ShowArrow);

        // Add the child element to the parent
        e.AppendChild(childElement);
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
    }

    /// <summary>
    /// Load XML
    /// </summary>
    /// <param name="child"></param>
    public void LoadXML(XmlElement child, bool logEventIfNotPresent)
    {
      try
      {
        if (child != null)
        {
          // Attribute names here must match those in SaveXML exactly. A mismatch silently yields
          // the defaults instead of an error.
          UID = XMLHelper.LoadAttribute(child, "UID", -1L, logEventIfNotPresent);
          SourceUID = XMLHelper.LoadAttribute(child, "SourceUID", -1L, logEventIfNotPresent);
          SourceType = XMLHelper.LoadEnumAttribute<ObjectType>(child, "SourceType", ObjectType.None, logEventIfNotPresent);
          DestinationUID = XMLHelper.LoadAttribute(child, "DestinationUID", -1L, logEventIfNotPresent);
          DestinationType = XMLHelper.LoadEnumAttribute<ObjectType>(child, "DestinationType", ObjectType.None, logEventIfNotPresent);
          // A missing DisplayState falls back to Information, the same value the init constructor
          // sets.
          DisplayState = XMLHelper.LoadEnumAttribute<AcousticPathState>(child, "DisplayState", AcousticPathState.Information, logEventIfNotPresent);
          LineWidth = (float)XMLHelper.LoadAttribute(child, "LineWidth", 1.0, logEventIfNotPresent);
          ShowArrow = XMLHelper.LoadAttribute(child, "ShowArrow", false, logEventIfNotPresent);
        }
      }
      catch (System.Exception ex)
      {
        // A partial load leaves the properties before the failing attribute updated and the later
        // ones unchanged.
        WindowsEvent.Log(ex);
      } // End Try
    }
  }
}
