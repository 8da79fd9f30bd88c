#define D2D

using SharpDX;
using System;
using System.Diagnostics.Eventing.Reader;
using System.Linq;
using System.Xml;
using Ixmebex.Helpers;

namespace Ixmebex.UI
{
  /// <summary>
  /// Defines a range and bearing line from a source object to a destination object.
  /// </summary>
  class RangeBearingLine
  {
    #region Global data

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
    /// Drawing positions - these are position offsets from the owning object origin
    /// </summary>
    public Point2D DraggedDestinationPositionMetres
    {
      get;
      set;
    }

    /// <summary>
    /// Horizontal range in metres
    /// </summary>
    public double HorizontalRange
    {
      get;
      set;
    }

    /// <summary>
    /// Slant range
    /// </summary>
    public double SlantRange
    {
      get;
      set;
    }

    /// <summary>
    /// Bearing fro source to destination relative to true north
    /// </summary>
    public double Bearing
    {
      get;
      set;
    }

    /// <summary>
    /// Indicates if we have a target
    /// </summary>
    public bool IsHit
    {
      get;
      set;
    }

    /// <summary>
    /// Init constructor
    /// </summary>
    public RangeBearingLine()
    {
      // -1 and ObjectType.None mark an end that is not linked to any object. LoadXML falls back to
      // these same values when an attribute is absent.
      SourceUID = -1;
      SourceType = ObjectType.None;
      DestinationUID = -1;
      DestinationType = ObjectType.None;
      // This offset is not written by SaveXML or read by LoadXML, so a loaded line keeps the value
      // its constructor gave it.
      DraggedDestinationPositionMetres = new Point2D(0.0, 0.0);
      IsHit = false;
      HorizontalRange = 0.0;
      Bearing = 0.0;
    }

    /// <summary>
    /// Primary constructor
    /// </summary>
    /// <param name="srcUID"></param>
    /// <param name="srcType"></param>
    /// <param name="destUID"></param>
    /// <param name="destType"></param>
    /// <param name="destPosMetres"></param>
    public RangeBearingLine(Int64 srcUID, ObjectType srcType, Int64 destUID, ObjectType destType, Point2D destPosMetres)
    {
      SourceUID = srcUID;
      SourceType = srcType;
      DestinationUID = destUID;
      DestinationType = destType;
      DraggedDestinationPositionMetres = destPosMetres;
      IsHit = false;
      HorizontalRange = 0.0;
      Bearing = 0.0;
    }

    /// <summary>
    /// This writes the range and bearing data out to a suitable XML format
    /// </summary>
    public void SaveXML(ref XmlDocument doc, ref XmlElement e, string sName)
    {
      // The element is appended to the parent only after every attribute write succeeds. If a
      // write throws, no partial element is left under e.
      XmlElement childElement = doc.CreateElement(sName);

      try
      {
        XMLHelper.SaveAttribute(ref doc, ref childElement, "SourceUID", SourceUID);
        XMLHelper.SaveEnumAttribute<ObjectType>(ref doc, ref childElement, "SourceType", SourceType);
        XMLHelper.SaveAttribute(ref doc, ref childElement, "DestinationUID", DestinationUID);
        XMLHelper.SaveEnumAttribute<ObjectType>(ref doc, ref childElement, "DestinationType", DestinationType);
        // HorizontalRange is stored under the attribute name "Range". LoadXML reads the same name,
        // so both must change together.
        XMLHelper.SaveAttribute(ref doc, ref childElement, "Range", HorizontalRange);
        XMLHelper.SaveAttribute(ref doc, ref childElement, "Bearing", Bearing);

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
        // A null element leaves every property unchanged and raises no exception.
        if (child != null)
        {
          // Each missing attribute falls back to its default. logEventIfNotPresent only decides
          // whether that absence is logged.
          SourceUID = XMLHelper.LoadAttribute(child, "SourceUID", -1L, logEventIfNotPresent);
          SourceType = XMLHelper.LoadEnumAttribute<ObjectType>(child, "SourceType", ObjectType.None, logEventIfNotPresent);
          DestinationUID = XMLHelper.LoadAttribute(child, "DestinationUID", -1L, logEventIfNotPresent);
          DestinationType = XMLHelper.LoadEnumAttribute<ObjectType>(child, "DestinationType", ObjectType.None, logEventIfNotPresent);
          HorizontalRange = XMLHelper.LoadAttribute(child, "Range", 0.0, logEventIfNotPresent);
          Bearing = XMLHelper.LoadAttribute(child, "Bearing", 0.0, logEventIfNotPresent);
        }
      }
      catch (System.Exception ex)
      {
        // If a load throws partway, the properties read before the failure keep their new values
        // and the rest keep their old ones.
        WindowsEvent.Log(ex);
      } // End Try

    }
    #endregion

  }
}
