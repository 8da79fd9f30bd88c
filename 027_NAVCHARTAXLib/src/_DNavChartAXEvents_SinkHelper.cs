#pragma warning disable 1591

namespace NAVCHARTAXLib
{
    


    /// <summary>
    /// FHidden marks the type as hidden in the type library. ClassInterfaceType.None means COM
    /// clients get no generated class interface, so they reach this object only through the
    /// interfaces it implements, here _DNavChartAXEvents.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _DNavChartAXEvents_SinkHelper : _DNavChartAXEvents
    {
        
        /// <summary>
        /// Each m_...Delegate field holds the handler for the interface method of the same name,
        /// and null means nobody is listening. The fields are public so code outside the class can
        /// assign them, or combine several handlers into one multicast delegate.
        /// </summary>
        public _DNavChartAXEvents_OpenObjectPropertiesEventHandler m_OpenObjectPropertiesDelegate;
        
        public _DNavChartAXEvents_OpenRadarPropertiesEventHandler m_OpenRadarPropertiesDelegate;
        
        public _DNavChartAXEvents_OpenTextPropertiesEventHandler m_OpenTextPropertiesDelegate;
        
        public _DNavChartAXEvents_ChartRangeChangedEventHandler m_ChartRangeChangedDelegate;
        
        public _DNavChartAXEvents_ObjectPositionChangedEventHandler m_ObjectPositionChangedDelegate;
        
        public _DNavChartAXEvents_MouseWheelMovedEventHandler m_MouseWheelMovedDelegate;
        
        public _DNavChartAXEvents_LeftButtonDownEventHandler m_LeftButtonDownDelegate;
        
        public _DNavChartAXEvents_LeftButtonUpEventHandler m_LeftButtonUpDelegate;
        
        public _DNavChartAXEvents_RightClickOnRadarEventHandler m_RightClickOnRadarDelegate;
        
        public _DNavChartAXEvents_RightClickOnInfoTextEventHandler m_RightClickOnInfoTextDelegate;
        
        public _DNavChartAXEvents_RightClickOnCentreObjectEventHandler m_RightClickOnCentreObjectDelegate;
        
        public _DNavChartAXEvents_RightClickOnNonCentreObjectEventHandler m_RightClickOnNonCentreObjectDelegate;
        
        public _DNavChartAXEvents_MouseMovedEventHandler m_MouseMovedDelegate;
        
        public _DNavChartAXEvents_ChartRecentredEventHandler m_ChartRecentredDelegate;
        
        public _DNavChartAXEvents_AddWayPointEventHandler m_AddWayPointDelegate;
        
        public _DNavChartAXEvents_FailedCreatingDirectDrawObjectEventHandler m_FailedCreatingDirectDrawObjectDelegate;
        
        public _DNavChartAXEvents_FailedSettingCooperativeLevelEventHandler m_FailedSettingCooperativeLevelDelegate;
        
        public _DNavChartAXEvents_FailedCreatingClipperEventHandler m_FailedCreatingClipperDelegate;
        
        public _DNavChartAXEvents_FailedSettingHWndEventHandler m_FailedSettingHWndDelegate;
        
        public _DNavChartAXEvents_FailedCreatingPrimarySurfaceEventHandler m_FailedCreatingPrimarySurfaceDelegate;
        
        public _DNavChartAXEvents_FailedToSetClipperEventHandler m_FailedToSetClipperDelegate;
        
        public _DNavChartAXEvents_FailedCreatingSecondarySurfaceEventHandler m_FailedCreatingSecondarySurfaceDelegate;
        
        public _DNavChartAXEvents_LineAddedEventHandler m_LineAddedDelegate;
        
        /// <summary>
        /// This class only sets this value to 0 in the constructor and never reads it. It is public
        /// so code outside the class can store and read it.
        /// </summary>
        public int m_dwCookie;

        #region _DNavChartAXEvents Members

        /// <summary>
        /// This is the pattern every event method follows: test the field, then invoke it with the
        /// same arguments. If a handler throws, the exception leaves this method and reaches
        /// whoever raised the event, because nothing here catches it.
        /// </summary>
        public void OpenObjectProperties(int a)
        {
            // The null test is what makes an unsubscribed event a no-op. Calling a null delegate
            // directly would throw NullReferenceException.
            if ((m_OpenObjectPropertiesDelegate != null))
            {
                m_OpenObjectPropertiesDelegate(a);
                return;
            }
        }

        /// <summary>
        /// This event has no arguments, so the handler is invoked with none.
        /// </summary>
        public void OpenRadarProperties()
        {
            if ((m_OpenRadarPropertiesDelegate != null))
            {
                m_OpenRadarPropertiesDelegate();
                return;
            }
        }

        public void OpenTextProperties()
        {
            if ((m_OpenTextPropertiesDelegate != null))
            {
                m_OpenTextPropertiesDelegate();
                return;
            }
        }

        /// <summary>
        /// A single double is forwarded as is. For example, ChartRangeChanged(2.5) calls the
        /// handler with 2.5.
        /// </summary>
        public void ChartRangeChanged(double a)
        {
            if ((m_ChartRangeChangedDelegate != null))
            {
                m_ChartRangeChangedDelegate(a);
                return;
            }
        }

        /// <summary>
        /// All three arguments are forwarded in the same order. For example,
        /// ObjectPositionChanged(3, 1.5, 2.0) calls the handler as (3, 1.5, 2.0), with the int
        /// first and then the two doubles.
        /// </summary>
        public void ObjectPositionChanged(int a, double b, double c)
        {
            if ((m_ObjectPositionChangedDelegate != null))
            {
                m_ObjectPositionChangedDelegate(a, b, c);
                return;
            }
        }

        public void MouseWheelMoved(double a)
        {
            if ((m_MouseWheelMovedDelegate != null))
            {
                m_MouseWheelMovedDelegate(a);
                return;
            }
        }

        /// <summary>
        /// The two int arguments are passed in their original order. LeftButtonUp,
        /// RightClickOnRadar, RightClickOnInfoText and LineAdded use the same (int, int) shape.
        /// </summary>
        public void LeftButtonDown(int a, int b)
        {
            if ((m_LeftButtonDownDelegate != null))
            {
                m_LeftButtonDownDelegate(a, b);
                return;
            }
        }

        public void LeftButtonUp(int a, int b)
        {
            if ((m_LeftButtonUpDelegate != null))
            {
                m_LeftButtonUpDelegate(a, b);
                return;
            }
        }

        public void RightClickOnRadar(int a, int b)
        {
            if ((m_RightClickOnRadarDelegate != null))
            {
                m_RightClickOnRadarDelegate(a, b);
                return;
            }
        }

        public void RightClickOnInfoText(int a, int b)
        {
            if ((m_RightClickOnInfoTextDelegate != null))
            {
                m_RightClickOnInfoTextDelegate(a, b);
                return;
            }
        }

        /// <summary>
        /// This method and RightClickOnNonCentreObject take three ints, and both pass them on
        /// unchanged.
        /// </summary>
        public void RightClickOnCentreObject(int a, int b, int c)
        {
            if ((m_RightClickOnCentreObjectDelegate != null))
            {
                m_RightClickOnCentreObjectDelegate(a, b, c);
                return;
            }
        }

        public void RightClickOnNonCentreObject(int a, int b, int c)
        {
            if ((m_RightClickOnNonCentreObjectDelegate != null))
            {
                m_RightClickOnNonCentreObjectDelegate(a, b, c);
                return;
            }
        }

        /// <summary>
        /// This method and AddWayPoint take two doubles, and the handler receives them unchanged
        /// and in order.
        /// </summary>
        public void MouseMoved(double a, double b)
        {
            if ((m_MouseMovedDelegate != null))
            {
                m_MouseMovedDelegate(a, b);
                return;
            }
        }

        public void ChartRecentred()
        {
            if ((m_ChartRecentredDelegate != null))
            {
                m_ChartRecentredDelegate();
                return;
            }
        }

        public void AddWayPoint(double a, double b)
        {
            if ((m_AddWayPointDelegate != null))
            {
                m_AddWayPointDelegate(a, b);
                return;
            }
        }

        /// <summary>
        /// This is one of several argument-free methods from here through
        /// FailedCreatingSecondarySurface. Each one only signals its handler and carries no data.
        /// </summary>
        public void FailedCreatingDirectDrawObject()
        {
            if ((m_FailedCreatingDirectDrawObjectDelegate != null))
            {
                m_FailedCreatingDirectDrawObjectDelegate();
                return;
            }
        }

        public void FailedSettingCooperativeLevel()
        {
            if ((m_FailedSettingCooperativeLevelDelegate != null))
            {
                m_FailedSettingCooperativeLevelDelegate();
                return;
            }
        }

        public void FailedCreatingClipper()
        {
            if ((m_FailedCreatingClipperDelegate != null))
            {
                m_FailedCreatingClipperDelegate();
                return;
            }
        }

        public void FailedSettingHWnd()
        {
            if ((m_FailedSettingHWndDelegate != null))
            {
                m_FailedSettingHWndDelegate();
                return;
            }
        }

        public void FailedCreatingPrimarySurface()
        {
            if ((m_FailedCreatingPrimarySurfaceDelegate != null))
            {
                m_FailedCreatingPrimarySurfaceDelegate();
                return;
            }
        }

        public void FailedToSetClipper()
        {
            if ((m_FailedToSetClipperDelegate != null))
            {
                m_FailedToSetClipperDelegate();
                return;
            }
        }

        public void FailedCreatingSecondarySurface()
        {
            if ((m_FailedCreatingSecondarySurfaceDelegate != null))
            {
                m_FailedCreatingSecondarySurfaceDelegate();
                return;
            }
        }

        /// <summary>
        /// This is the last interface method. Like the others, it returns nothing and passes
        /// nothing back to the caller apart from any exception the handler throws.
        /// </summary>
        public void LineAdded(int a, int b)
        {
            if ((m_LineAddedDelegate != null))
            {
                m_LineAddedDelegate(a, b);
                return;
            }
        }
        #endregion
        /// <summary>
        /// The constructor is internal, so only code in the same assembly can create a sink.
        /// Instances therefore have to come from that assembly rather than from outside callers.
        /// </summary>
        internal _DNavChartAXEvents_SinkHelper()
        {
            // These assignments repeat the default values of the fields. They leave a new sink
            // with a cookie of 0 and no handlers, so until a field is assigned, every event method
            // does nothing.
            m_dwCookie = 0;
            m_OpenObjectPropertiesDelegate = null;
            m_OpenRadarPropertiesDelegate = null;
            m_OpenTextPropertiesDelegate = null;
            m_ChartRangeChangedDelegate = null;
            m_ObjectPositionChangedDelegate = null;
            m_MouseWheelMovedDelegate = null;
            m_LeftButtonDownDelegate = null;
            m_LeftButtonUpDelegate = null;
            m_RightClickOnRadarDelegate = null;
            m_RightClickOnInfoTextDelegate = null;
            m_RightClickOnCentreObjectDelegate = null;
            m_RightClickOnNonCentreObjectDelegate = null;
            m_MouseMovedDelegate = null;
            m_ChartRecentredDelegate = null;
            m_AddWayPointDelegate = null;
            m_FailedCreatingDirectDrawObjectDelegate = null;
            m_FailedSettingCooperativeLevelDelegate = null;
            m_FailedCreatingClipperDelegate = null;
            m_FailedSettingHWndDelegate = null;
            m_FailedCreatingPrimarySurfaceDelegate = null;
            m_FailedToSetClipperDelegate = null;
            m_FailedCreatingSecondarySurfaceDelegate = null;
            m_LineAddedDelegate = null;
        }
    }
}
