/*
 * Suppresses missing-XML-comment warnings around a COM-hidden delegate taking two integer
 * arguments.
 */
#pragma warning disable 1591

namespace NAVCHARTAXLib {
    
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DNavChartAXEvents_RightClickOnRadarEventHandler(int nX, int nY);
}
#pragma warning restore 1591
