#define D2D

using System.Collections.Generic;
using System;
using System.Diagnostics.Eventing.Reader;

using SharpDX;
using SharpDX.Direct2D1;

namespace Ixmebex.UI
{
  /// <summary>
  /// This stores the current state of an object of our chart, i.e. Diver, LARS, Rov etc..
  /// This allows us to bring together all current data including position history
  /// </summary>
  public class ChartObjectState
  {
    #region Variables

    /// <summary>
    /// The heading of the charted object. This is a rotation about the vertical axis of the object
    /// </summary>
    private double m_Heading = 0.0;

    /// <summary>
    /// Flag to show if the heading is valid - this is not required for divers as they originate from vessels
    /// </summary>
    private bool m_bHeadingValid = false;

    /// <summary>
    /// This is used when we have a non-navigation capable object.
    /// The display character size is in one of the styles. This is the history fill colour
    /// </summary>
    private Color4 m_FillColor = new Color4(255.0f/255.0f, 127.0f / 255.0f, 80.0f / 255.0f, 1.0f);

    /// <summary>
    /// Resources for D2D
    /// </summary>
    private SolidColorBrush m_FillBrush = null;
    #endregion

    #region Constructors

    /// <summary>
    /// Primary constructor
    /// </summary>
    public ChartObjectState()
    {
      // This lowers the history limit from the field default of 200 to 10 for every new object.
      MaximumHistory = 10;
      RenderStyle = HistoryStyle.Circle;
    }

    /// <summary>
    /// Creation of D2D resources
    /// </summary>
    /// <param name="renderTarget"></param>
    public void CreateResources(RenderTarget renderTarget)
    {
      try
      {
        // The brush is bound to this render target. Calling this again overwrites the reference to
        // any earlier brush, so DestroyResources should come first.
        m_FillBrush = new SolidColorBrush(renderTarget, m_FillColor);
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      } // End Try
    }

    /// <summary>
    /// Destruction of D2D Resources
    /// </summary>
    public void DestroyResources()
    {
      try
      {
        if (m_FillBrush != null)
        {
          m_FillBrush.Dispose();
          // Setting the brush to null means FillColor and repeated calls skip the disposed brush.
          m_FillBrush = null;
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      } // End Try
    }

    #endregion

    /// <summary>
    /// Sets the fill colour to use and adjusts the brush accordingly
    /// </summary>
    public Color4 FillColor
    {
      get
      {
        return m_FillColor;
      }
      set
      {
        try
        {
          // The colour is stored even while no brush exists, so a later CreateResources builds the
          // brush with it.
          m_FillColor = value;
          if (m_FillBrush != null)
          {
            Utilities.SetBrushColor(ref m_FillBrush, m_FillColor);
          }
        }
        catch (System.Exception ex)
        {
          WindowsEvent.Log(ex);
        } // End Try
      }
    }

    /// <summary>
    /// This returns a copy of the fill brush resource. Currently this is a public member for speed reasons.
    /// We need to ensure this remains consistent with the fill colour set above whenever a font is loaded.
    /// </summary>
    public SolidColorBrush FillBrush
    {
      get
      {
        return m_FillBrush;
      }
    }

    /// <summary>
    /// This is required when we jump to a new map location. We want to clear the position history but retain the last position.
    /// </summary>
    public void ResetPositionHistory()
    {
      try
      {
        if (m_PositionHistory.Count > 0)
        {
          // Index 0 holds the newest entry, because CurrentPosition inserts at 0. This therefore
          // keeps only the most recent position and drops the trail. An empty history stays empty.
          Point3D oldestPos = m_PositionHistory[0];
          m_PositionHistory.Clear();
          m_PositionHistory.Add(oldestPos);
        }
      }
      catch (System.Exception ex)
      {
        WindowsEvent.Log(ex);
      } // End Try
    }

    // Sets the fill colour brightness level
    /// <summary>
    /// Sets the fill colour brightness
    /// </summary>
    /// <param name="amountBrighter"></param>
    public void SetBrightness(double amountBrighter)
    {
      try
      {
        // Only the brush is changed; m_FillColor stays as it was. Setting FillColor afterwards
        // puts the brush back to the stored colour.
        Utilities.SetBrushBrightness(m_FillColor, ref m_FillBrush, amountBrighter);
      }
      catch (System.Exception ex)
      {
        WindowsEvent.Log(ex);
      } // End Try

    }

    /// <summary>
    /// This overrides the current position history with a new position without affecting the history. This is required to
    /// instantly update object positions without adding to the history.
    /// </summary>
    /// <param name="posMetres"></param>
    public void SetPositionMetres_WithoutHistoryUpdate(Point3D posMetres)
    {
      try
      {
        // Afterwards the history holds exactly this one point, whatever its length was before.
        m_PositionHistory.Clear();
        m_PositionHistory.Add(posMetres);
      }
      catch (System.Exception ex)
      {
        WindowsEvent.Log(ex);
      } // End Try
    }


    /// <summary>
    /// Properties to get and set heading values
    /// </summary>
    #region Heading
    /// <summary>
    /// The object heading about the Z axis
    /// </summary>
    public double Heading
    {
      get
      {
        return m_Heading;
      }
      set
      {
        m_Heading = value;
      }
    }

    public bool HeadingValid
    {
      get
      {
        return m_bHeadingValid;
      }
      set
      {
        m_bHeadingValid = value;
      }
    }
    #endregion

    /// <summary>
    /// Properties used for managing the positional history of thie object
    /// </summary>
    #region Position History
    private readonly List<Point3D> m_PositionHistory = new List<Point3D>();
    private int m_nMaximumHistory = 200;

    /// <summary>
    /// This is the maximum number of points to hold in our position history queue
    /// </summary>
    public int MaximumHistory
    {
      get
      {
        return m_nMaximumHistory;
      }
      set
      {
        try
        {
          // Set the value respecting the user defined maximum size
          m_nMaximumHistory = value;

          // Now correct our history if this has become redundant
          while (m_PositionHistory.Count > m_nMaximumHistory)
          {
            m_PositionHistory.RemoveAt(m_PositionHistory.Count - 1);
          }
        }
        catch (System.Exception ex)
        {
          WindowsEvent.Log(ex);
        } // End Try
      }
    }

    /// <summary>
    /// This returns the current length of the history
    /// </summary>
    public int Length
    {
      get
      {
        return m_PositionHistory.Count;
      }
    }

    /// <summary>
    /// Gets and sets the current cartesian position of this object. For the set accessor ensure
    /// the history is kept to the defined length
    /// </summary>
    public Point3D CurrentPosition
    {
      get
      {
        if (m_PositionHistory.Count > 0)
        {
          return m_PositionHistory[0];
        }
        // Returns null when there is no history, so callers must check before use.
        return null;
      }
      set
      {
        try
        {
          // Add the incoming position to the start of our history
          m_PositionHistory.Insert(0, value);

          // Now remove the oldest from the end to maintain our queue
          if (m_PositionHistory.Count > MaximumHistory)
          {
            m_PositionHistory.RemoveAt(m_PositionHistory.Count - 1);
          }
        }
        catch (System.Exception ex)
        {
          WindowsEvent.Log(ex);
        } // End Try
      }
    }

    public Point2D CurrentPosition2D
    {
      get
      {
        if (m_PositionHistory.Count > 0)
        {
          return new Point2D(m_PositionHistory[0].X, m_PositionHistory[0].Y);
        }
        return null;
      }
    }


    /// <summary>
    /// Properties to get the list of past positions in metres
    /// </summary>
    public List<Point3D> History
    {
      get
      {
        // This returns the live list, not a copy. Edits made through it bypass the MaximumHistory
        // trimming.
        return m_PositionHistory;
      }
    }

    #endregion

    #region Additional Properties
    /// <summary>
    /// Gets or sets the current rendering mode
    /// </summary>
    public HistoryStyle RenderStyle
    {
      get;
      set;
    }
    #endregion

    /// <summary>
    /// Clears the position history
    /// </summary>
    public void Clear()
    {
      try
      {
        m_PositionHistory.Clear();
      }
      catch (System.Exception ex)
      {
        WindowsEvent.Log(ex);
      } // End Try
    }
  }
}
