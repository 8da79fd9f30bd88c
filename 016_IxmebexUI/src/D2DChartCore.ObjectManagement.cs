using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SharpDX.Direct2D1;
using SharpDX.Mathematics.Interop;
using Color4 = SharpDX.Color4;
using FeatureLevel = SharpDX.Direct3D.FeatureLevel;
using Matrix = SharpDX.Matrix;
using Matrix3x2 = SharpDX.Mathematics.Interop.RawMatrix3x2;
using RectangleF = SharpDX.RectangleF;
using Vector2 = SharpDX.Vector2;

// ReSharper disable SpecifyACultureInStringConversionExplicitly

namespace Ixmebex.UI
{
   public sealed partial class D2DChartCore : UserControl
   {
      #region Clear Backdrop
      /// <summary>
      /// Only the built geometry is disposed by default. The DXF model is kept so the geometry can
      /// be built again unless everything is requested.
      /// </summary>
      public void RemoveBackdrop(bool bRemoveEverything = false)
      {
         try
         {
            if (m_BackdropGeometry != null)
            {
               // The field is nulled after Dispose so a second call skips it instead of disposing
               // twice.
               m_BackdropGeometry.Dispose();
               m_BackdropGeometry = null;
            }

            if (bRemoveEverything)
            {
               m_BackdropDxfModel = null;
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
      }
      #endregion


      #region Reset Object History
      /// <summary>
      /// Clears the position trail of every object but keeps the current positions.
      /// </summary>
      public void ResetChartHistory(bool bRefesh = true)
      {
         try
         {
            foreach (ChartObject co in m_ChartObjects.Values)
               co.ResetPositionHistory();

            if (bRefesh)
               RefreshAll();
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
      }
      #endregion


      #region Chart Object Management
      public bool AddObject(long uid, ObjectType type, string name, Point2D absPosition, long vehicleShapeUID = Utilities.NULL_UID, bool bRefesh = true)
      {
         bool bRet = false;
         try
         {
            // A duplicate UID is ignored and the method returns false. The existing object keeps
            // its type, name, position and colours.
            if (!m_ChartObjects.ContainsKey(uid))
            {
               var chartObj = new ChartObject(uid, type, name, absPosition);

               // Create resources for this vehicle
               chartObj.CreateResources(m_CurrentRenderTarget);

               // Set the history - use the default value for the chart
               chartObj.MaximumHistory = m_nMaximumHistoryForAllObjects;

               // Add the vehicle to the list
               m_ChartObjects.Add(uid, chartObj);

               if (type == ObjectType.SurfaceVehicle || type == ObjectType.SubseaVehicle)
               {
                  chartObj.PrimaryFillColor = m_VehicleCRPColor;
                  // An unknown or NULL_UID shape leaves the vehicle with its default shape.
                  // Refresh is passed false here because the refresh further down covers it.
                  if (vehicleShapeUID != Utilities.NULL_UID && m_VesselGeometries.ContainsKey(vehicleShapeUID))
                  {
                     SetObjectShape(uid, vehicleShapeUID, false);
                  }
               }
               else if (type == ObjectType.WayPoint)
               {
                  chartObj.PrimaryFillColor = m_WayPointColor;
               }
               else if (type == ObjectType.FixPoint)
               {
                  chartObj.PrimaryFillColor = m_FixPointAcceptedColor;
                  chartObj.SetAdditionalColor(AdditionalType.A, m_FixPointRejectedColor);
               }
               else if (type == ObjectType.VehicleReferencePoint)
               {
                  chartObj.PrimaryFillColor = m_VehicleReferencePointColor;
               }
               else if (type == ObjectType.Invisible)
               {
                  // Fully transparent fill: the object exists for pinning, paths and history but
                  // draws no fill.
                  chartObj.PrimaryFillColor = new Color4(0.0f, 0.0f, 0.0f, 0.0f);
               }

               // The flag is only ever set on add. Clearing it happens in RemoveObject and
               // ChangeBeaconType, which rescan every object.
               if (type == ObjectType.CalibratingBeacon)
               {
                  m_bAnimatableBeaconExists = true;
               }

               if (bRefesh)
                  RefreshAll();

               // The first object added to an empty or unpinned chart becomes the pinned object,
               // whatever its type. Later additions never take the pin over, and the event is
               // raised only for this first one.
               if (m_PinnedObject == Utilities.NULL_UID)
               {
                  m_PinnedObject = uid;

                  // The event fires after RefreshAll, so handlers see a chart that already holds
                  // the new object.
                  if (this.PinnedObjectChangedEvent != null)
                     this.PinnedObjectChangedEvent(uid, chartObj.ObjectType);
               }

               bRet = true;
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }


      /// <summary>
      /// Check whether any Animatable beacons exist when one is removed from the chart
      /// </summary>
      /// <returns></returns>
      private bool DoAnimatableBeaconsExist()
      {
         bool bRet = false;

         foreach (ChartObject obj in m_ChartObjects.Values)
         {
            if (obj.ObjectType == ObjectType.CalibratingBeacon)
            {
               bRet = true;
               break;
            }
         }

         return bRet;
      }

      /// <summary>
      /// Check whether any Chart Objects have depth alarms
      /// </summary>
      /// <returns></returns>
      private bool DoChartObjectsHaveAtLeastOneActiveDepthAlarm()
      {
         bool bRet = false;

         foreach (ChartObject obj in m_ChartObjects.Values)
         {
            if (obj.DepthAlarms.Count > 0)
            {
               bRet = true;
               break;
            }
         }

         return bRet;
      }

      /// <summary>
      /// Remove an object from the list using its UID
      /// </summary>
      /// <param name="uid"></param>
      /// <param name="bRefesh"></param>
      /// <returns></returns>
      public bool RemoveObject(long uid, bool bRefesh = true)
      {
         bool bRet = false;
         try
         {
            if (m_ChartObjects.ContainsKey(uid))
            {
               // Resources are destroyed and associated lines and paths removed before the
               // dictionary entry goes. That keeps the UID resolvable while paths that refer to it
               // are cleaned up.
               m_ChartObjects[uid].DestroyResources();

               RemoveAssociatedLinesAndPathsFromObject(uid);

               m_ChartObjects.Remove(uid);

               // Both flags are recomputed by a full scan after the removal, so they reflect only
               // the objects that remain.
               m_bAnimatableBeaconExists = DoAnimatableBeaconsExist();
               m_bActiveDepthAlarmExists = DoChartObjectsHaveAtLeastOneActiveDepthAlarm();

               // The pin is reassigned only after the removal, so the removed object cannot be
               // chosen again.
               if (PinnedObject == uid)
                  ReAssignPinnedObject();

               if (bRefesh)
                  RefreshAll();

               bRet = true;
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }

      /// <summary>
      /// Picks the new pinned object by type priority: surface vehicle, subsea vehicle, array
      /// beacon, calibrating beacon, mobile beacon, waypoint, fix point, invisible. Within a type
      /// the first one met in dictionary enumeration wins. If nothing matches, the pin becomes
      /// NULL_UID. This goes through the PinnedObject property rather than the field, so any side
      /// effects of that setter apply here, unlike the direct field writes in AddObject and
      /// RemoveAllObjects.
      /// </summary>
      private void ReAssignPinnedObject()
      {
         try
         {
            bool bAssigned = false;

            foreach (ChartObject item in m_ChartObjects.Values)
            {
               if (item.ObjectType == ObjectType.SurfaceVehicle)
               {
                  PinnedObject = item.UID;
                  bAssigned = true;
                  break;
               }
            }
            if (!bAssigned)
            {
               foreach (ChartObject item in m_ChartObjects.Values)
               {
                  if (item.ObjectType == ObjectType.SubseaVehicle)
                  {
                     PinnedObject = item.UID;
                     bAssigned = true;
                     break;
                  }
               }
            }
            if (!bAssigned)
            {
               foreach (ChartObject item in m_ChartObjects.Values)
               {
                  if (item.ObjectType == ObjectType.ArrayBeacon)
                  {
                     PinnedObject = item.UID;
                     bAssigned = true;
                     break;
                  }
               }
            }
            if (!bAssigned)
            {
               foreach (ChartObject item in m_ChartObjects.Values)
               {
                  if (item.ObjectType == ObjectType.CalibratingBeacon)
                  {
                     PinnedObject = item.UID;
                     bAssigned = true;
                     break;
                  }
               }
            }
            if (!bAssigned)
            {
               foreach (ChartObject item in m_ChartObjects.Values)
               {
                  if (item.ObjectType == ObjectType.MobileBeacon)
                  {
                     PinnedObject = item.UID;
                     bAssigned = true;
                     break;
                  }
               }
            }
            if (!bAssigned)
            {
               foreach (ChartObject item in m_ChartObjects.Values)
               {
                  if (item.ObjectType == ObjectType.WayPoint)
                  {
                     PinnedObject = item.UID;
                     bAssigned = true;
                     break;
                  }
               }
            }
            if (!bAssigned)
            {
               foreach (ChartObject item in m_ChartObjects.Values)
               {
                  if (item.ObjectType == ObjectType.FixPoint)
                  {
                     PinnedObject = item.UID;
                     bAssigned = true;
                     break;
                  }
               }
            }
            if (!bAssigned)
            {
               foreach (ChartObject item in m_ChartObjects.Values)
               {
                  if (item.ObjectType == ObjectType.Invisible)
                  {
                     PinnedObject = item.UID;
                     bAssigned = true;
                     break;
                  }
               }
            }
            if (!bAssigned)
            {
               PinnedObject = Utilities.NULL_UID;
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
      }

      /// <summary>
      /// Remove all objects
      /// </summary>
      /// <param name="bRefresh"></param>
      /// <returns></returns>
      public bool RemoveAllObjects(bool bRefresh = true)
      {
         bool bRet = false;
         try
         {
            // Hover, drag and pin state is cleared first so nothing holds a reference to an object
            // whose resources are about to be destroyed.
            m_HoveredObject = null;
            m_MovingObject = null;
            m_CurrentDraggedRangeLine = null;
            m_PinnedObject = Utilities.NULL_UID;

            // Unlike RemoveObject, this neither fires PinnedObjectChangedEvent, recomputes the
            // beacon or depth alarm flags, nor calls RefreshAll, even when bRefresh is true.
            foreach (ChartObject obj in m_ChartObjects.Values)
            {
               obj.DestroyResources();
            }
            m_ChartObjects.Clear();

            // Lines Cleaning
            m_StaticPaths.Clear();
            m_PulsedAcousticPaths.Clear();
            m_RangeBearingLines.Clear();
            m_RunLineTemplates.Clear();

            bRet = true;
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }

      /// <summary>
      /// Remove all objects except the ones specified in the list
      /// </summary>
      /// <param name="listOfObjectsToRetain"></param>
      /// <param name="bRefresh"></param>
      /// <returns></returns>
      public bool RemoveAllObjectsExcept(List<long> listOfObjectsToRetain, bool bRefresh = true)
      {
         bool bRet = false;
         try
         {
            // Removals are collected first because a Dictionary cannot be modified while its
            // Values are being enumerated.
            List<ChartObject> itemsToRemove = new List<ChartObject>();
            foreach (var obj in m_ChartObjects.Values)
            {
               // List.Contains is linear, so this loop costs objects times retained UIDs. A null
               // list throws, which is caught and logged, and false is returned with nothing
               // removed.
               if (!listOfObjectsToRetain.Contains(obj.UID))
                  itemsToRemove.Add(obj);
            }

            foreach (ChartObject itemToRemove in itemsToRemove)
            {
               itemToRemove.DestroyResources();

               RemoveAssociatedLinesAndPathsFromObject(itemToRemove.UID);

               m_ChartObjects.Remove(itemToRemove.UID);
            }

            // The beacon and depth alarm flags are not recomputed here and no refresh is made,
            // even when bRefresh is true.
            if (PinnedObject != Utilities.NULL_UID && listOfObjectsToRetain.Contains(PinnedObject) == false)
               ReAssignPinnedObject();

            bRet = true;
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }

      /// <summary>
      /// Return whether a UID exists in the chart's active objects list
      /// </summary>
      /// <param name="uid"></param>
      /// <returns></returns>
      public bool IsPresent(long uid)
      {
         bool bRet = false;
         try
         {
            bRet = m_ChartObjects.ContainsKey(uid);
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }

      /// <summary>
      /// Change the type of beacon using its UID
      /// </summary>
      /// <param name="uid"></param>
      /// <param name="newObjectType"></param>
      /// <param name="bRefesh"></param>
      /// <returns></returns>
      public bool ChangeBeaconType(long uid, ObjectType newObjectType, bool bRefesh = true)
      {
         bool bRet = false;
         try
         {
            if (m_ChartObjects.ContainsKey(uid))
            {
               var chartObj = m_ChartObjects[uid];
               // Only the three beacon types can be converted, and only into one another. Any
               // other current or requested type leaves the object unchanged and returns false.
               if (chartObj.ObjectType == ObjectType.MobileBeacon || chartObj.ObjectType == ObjectType.CalibratingBeacon || chartObj.ObjectType == ObjectType.ArrayBeacon)
               {
                  switch (newObjectType)
                  {
                     case ObjectType.MobileBeacon:
                     case ObjectType.CalibratingBeacon:
                     case ObjectType.ArrayBeacon:
                        chartObj.ObjectType = newObjectType;
                        // The refresh runs before the animatable flag is recomputed, so this
                        // redraw still sees the old flag value.
                        if (bRefesh)
                           RefreshAll();

                        // Check whether an animated beacon exists
                        m_bAnimatableBeaconExists = DoAnimatableBeaconsExist();

                        bRet = true;
                        break;
                  }
               }
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }

      /// <summary>
      /// Change the name of the target using its UID
      /// </summary>
      /// <param name="uid"></param>
      /// <param name="name"></param>
      /// <param name="bRefesh"></param>
      /// <returns></returns>
      public bool SetObjectName(long uid, string name, bool bRefesh = true)
      {
         bool bRet = false;
         try
         {
            if (m_ChartObjects.ContainsKey(uid))
            {
               m_ChartObjects[uid].Name = name;
               if (bRefesh)
                  RefreshAll();

               bRet = true;
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }

      /// <summary>
      /// Change the color rendering for 'accepted' state and rejected states
      /// </summary>
      /// <param name="uid"></param>
      /// <param name="bRejected"></param>
      /// <param name="bRefesh"></param>
      /// <returns></returns>
      public bool SetObjectRejected(long uid, bool bRejected, bool bRefesh = true)
      {
         bool bRet = false;
         try
         {
            if (m_ChartObjects.ContainsKey(uid))
            {
               m_ChartObjects[uid].IsRejected = bRejected;
               if (bRefesh)
                  RefreshAll();

               bRet = true;
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }

      /// <summary>
      /// Set the maximum history for a vehicle
      /// </summary>
      /// <param name="uid"></param>
      /// <param name="nMaximumHistoryAllowed"></param>
      /// <param name="bRefesh"></param>
      /// <returns></returns>
      public bool SetObjectMaximumHistory(long uid, int nMaximumHistoryAllowed, bool bRefesh = true)
      {
         bool bRet = false;
         try
         {
            if (m_ChartObjects.ContainsKey(uid))
            {
               m_ChartObjects[uid].MaximumHistory = nMaximumHistoryAllowed;

               if (bRefesh)
                  RefreshAll();

               bRet = true;
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }

      /// <summary>
      /// Set whether an object is movable via the mouse or not
      /// </summary>
      /// <param name="uid"></param>
      /// <param name="bMovable"></param>
      /// <param name="bRefesh"></param>
      /// <returns></returns>
      public bool SetObjectMovableByMouse(long uid, bool bMovable, bool bRefesh = true)
      {
         bool bRet = false;
         try
         {
            if (m_ChartObjects.ContainsKey(uid))
            {
               m_ChartObjects[uid].MovableByMouse = bMovable;

               if (bRefesh)
                  RefreshAll();

               bRet = true;
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }

      /// <summary>
      /// Set the displacement of the vehicle center from the CRP marker
      /// </summary>
      /// <param name="uid"></param>
      /// <param name="offset"></param>
      /// <param name="bRefesh"></param>
      /// <returns></returns>
      public bool SetObjectCrpToCentreMetres(long uid, Point2D offset, bool bRefesh = true)
      {
         bool bRet = false;
         try
         {
            if (m_ChartObjects.ContainsKey(uid))
            {
               m_ChartObjects[uid].CrpToCentreMetres = offset;

               if (bRefesh)
                  RefreshAll();

               bRet = true;
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }

      public bool SetObjectPrimaryColor(long uid, System.Drawing.Color color, bool bRefesh = true)
      {
         bool bRet = false;
         try
         {
            if (m_ChartObjects.ContainsKey(uid))
            {
               m_ChartObjects[uid].PrimaryFillColor = Utilities.ToColorF(color);

               if (bRefesh)
                  RefreshAll();

               bRet = true;
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }

      /// <summary>
      /// Update the realtime position of an object
      /// Ixmebex Surface Vessel newest position: LOCX
      /// Ixmebex Subsea Vessel position:
      ///  LBLI - when SSBL acoustic signals are occuring (has a heading)
      ///  LOCATE - when SSBL signals are being aquired by the USBL transceiver
      /// </summary>
      /// <param name="uid">Vehicle UID - previously ensured to be available in the chart</param>
      /// <param name="newPositionMetres">The new position relative to the origin</param>
      /// <param name="bRefesh">Refesh the chart (default is true)</param>
      /// <returns>bool true if changed</returns>
      public bool SetObjectPrimaryPosition(long uid, Point2D newPositionMetres, bool bRefesh = true)
      {
         bool bRet = false;
         try
         {
            if (m_ChartObjects.ContainsKey(uid))
            {
               m_ChartObjects[uid].PrimaryPositionMetres = newPositionMetres;
               if (bRefesh)
                  RefreshAll();

               bRet = true;
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }

      /// <summary>
      /// Update the primary 3D position of an object
      /// </summary>
      /// <param name="uid"></param>
      /// <param name="newPositionMetres"></param>
      /// <param name="bRefesh"></param>
      /// <returns></returns>
      public bool SetObjectPrimaryPosition(long uid, Point3D newPositionMetres, bool bRefesh = true)
      {
         bool bRet = false;
         try
         {
            if (m_ChartObjects.ContainsKey(uid))
            {
               m_ChartObjects[uid].PrimaryPosition3DMetres = newPositionMetres;
               if (bRefesh)
                  RefreshAll();

               bRet = true;
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }

      /// <summary>
      /// Currently used for 2 things:
      ///
      /// 1) Rejected LBLI positions for a Ixmebex Subsea Vehicle
      /// 2) Raw GPS positions on a Ixmebex Surface Vessel
      /// </summary>
      /// <param name="uid"></param>
      /// <param name="stateType"></param>
      /// <param name="newPositionMetres"></param>
      /// <param name="bRefesh"></param>
      /// <returns></returns>
      public bool SetObjectAdditionalPosition(long uid, AdditionalType stateType, Point2D newPositionMetres, bool bRefesh = true)
      {
         bool bRet = false;
         try
         {
            if (m_ChartObjects.ContainsKey(uid))
            {
               m_ChartObjects[uid].SetAdditionalPositionMetres(stateType, newPositionMetres);

               if (bRefesh)
                  RefreshAll();

               bRet = true;
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }

      public bool SetObjectAdditionalPosition(long uid, AdditionalType stateType, Point3D newPositionMetres, bool bRefesh = true)
      {
         bool bRet = false;
         try
         {
            if (m_ChartObjects.ContainsKey(uid))
            {
               m_ChartObjects[uid].SetAdditionalPosition3DMetres(stateType, newPositionMetres);

               if (bRefesh)
                  RefreshAll();

               bRet = true;
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }

      public bool SetObjectCourseMadeGood(long uid, double dCMGDegrees, bool bRefesh = true)
      {
         bool bRet = false;
         try
         {
            if (m_ChartObjects.ContainsKey(uid))
            {
               var cobj = m_ChartObjects[uid];

               // Setting a course also marks it valid. No method shown here clears that flag
               // again.
               cobj.CourseMadeGood = dCMGDegrees;
               cobj.CourseMadeGoodValid = true;

               if (bRefesh)
                  RefreshAll();

               bRet = true;
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }

      public bool SetObjectCourseMadeGoodVisible(long uid, bool bVisible, bool bRefesh = true)
      {
         bool bRet = false;
         try
         {
            if (m_ChartObjects.ContainsKey(uid))
            {
               m_ChartObjects[uid].CourseMadeGoodVisible = bVisible;

               if (bRefesh)
                  RefreshAll();

               bRet = true;
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }

      public double GetChartHeading()
      {
         return m_dChartHeading;
      }

      /// <summary>
      /// This will set the overall rendering heading of the chart,
      /// i.e. if Topdown is not 0 degrees 
      /// </summary>
      /// <param name="dHeadingDegrees">heading in degrees</param>
      /// <param name="bRefesh"></param>
      /// <returns></returns>
      public bool SetChartHeading(double dHeadingDegrees, bool bRefesh = true)
      {
         bool bRet = false;
         try
         {
            // The heading is stored as given with no normalisation to 0 to 360 degrees.
            m_dChartHeading = dHeadingDegrees;

            if (bRefesh)
               RefreshAll();

            bRet = true;
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }

      /// <summary>
      /// You need to be calling this continually otherwise the heading line will not continue to show for systems that don't set the valid flag
      /// </summary>
      /// <param name="uid"></param>
      /// <param name="dHeadingDegrees"></param>
      /// <param name="bRefesh"></param>
      /// <returns></returns>
      public bool SetObjectPrimaryHeading(long uid, double dHeadingDegrees, bool bRefesh = true)
      {
         bool bRet = false;
         try
         {
            if (m_ChartObjects.ContainsKey(uid))
            {
               var cobj = m_ChartObjects[uid];
               cobj.PrimaryHeading = dHeadingDegrees;

               // The valid flag is set only on the first heading after it was invalid. The
               // pinned-object event therefore fires on that transition, not on every heading
               // update.
               if (!cobj.PrimaryHeadingValid)
               {
                  cobj.PrimaryHeadingValid = true;

                  if (uid == this.PinnedObject && this.PinnedObjectChangedEvent != null)
                     this.PinnedObjectChangedEvent(uid, cobj.ObjectType);
               }

               if (bRefesh)
                  RefreshAll();

               bRet = true;
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }

      /// <summary>
      /// You need to be calling this continually otherwise the heading line will not continue to show for systems that don't set the valid flag
      /// </summary>
      /// <param name="uid"></param>
      /// <param name="stateType"></param>
      /// <param name="heading"></param>
      /// <param name="bRefesh"></param>
      /// <returns></returns>
      public bool SetObjectAdditionalHeading(long uid, AdditionalType stateType, double heading, bool bRefesh = true)
      {
         bool bRet = false;
         try
         {
            if (m_ChartObjects.ContainsKey(uid))
            {
               var cobj = m_ChartObjects[uid];
               cobj.SetAdditionalHeading(stateType, heading);
               // Every additional heading update also marks that heading valid, so it reappears
               // after being invalidated.
               cobj.SetAdditionalHeadingValid(stateType, true);

               if (bRefesh)
                  RefreshAll();

               bRet = true;
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }

      /// <summary>
      /// This allows you to invalidate the presence of heading lines on the display
      /// </summary>
      /// <param name="uid"></param>
      /// <param name="bValid"></param>
      /// <param name="bRefesh"></param>
      /// <returns></returns>
      public bool SetObjectPrimaryHeadingValid(long uid, bool bValid, bool bRefesh = true)
      {
         bool bRet = false;
         try
         {
            if (m_ChartObjects.ContainsKey(uid))
            {
               var cobj = m_ChartObjects[uid];

               // Setting the same value again is a no-op: no event and no refresh. It still
               // returns true because the object exists.
               if (cobj.PrimaryHeadingValid != bValid)
               {
                  cobj.PrimaryHeadingValid = bValid;

                  if (uid == this.PinnedObject && this.PinnedObjectChangedEvent != null)
                     this.PinnedObjectChangedEvent(uid, cobj.ObjectType);

                  if (bRefesh)
                     RefreshAll();
               }

               bRet = true;
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }

      /// <summary>
      /// This allows you to invalidate the presence of heading lines on the display
      /// </summary>
      /// <param name="uid"></param>
      /// <param name="stateType"></param>
      /// <param name="bHeadingValid"></param>
      /// <param name="bRefesh"></param>
      /// <returns></returns>
      public bool SetObjectAdditionalHeadingValid(long uid, AdditionalType stateType, bool bHeadingValid, bool bRefesh = true)
      {
         bool bRet = false;
         try
         {
            if (m_ChartObjects.ContainsKey(uid))
            {
               var co = m_ChartObjects[uid];
               co.SetAdditionalHeadingValid(stateType, bHeadingValid);

               if (bRefesh)
                  RefreshAll();

               bRet = true;
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }

      /// <summary>
      /// This allows you to invalidate the display of heading lines locally on the display
      /// Please note that this is different to providing a bad heading value to SetObjectPrimaryHeadingValid()
      /// </summary>
      /// <param name="uid"></param>
      /// <param name="bVisible"></param>
      /// <param name="bRefesh"></param>
      /// <returns></returns>
      public bool SetObjectHeadingVisible(long uid, bool bVisible, bool bRefesh = true)
      {
         bool bRet = false;
         // This method, SetObjectShapeColor and the watch circle label and radius setters have no
         // try/catch. An exception thrown by RefreshAll reaches the caller instead of being
         // logged.
         if (m_ChartObjects.ContainsKey(uid))
         {
            m_ChartObjects[uid].HeadingVisible = bVisible;
            if (bRefesh)
               RefreshAll();

            bRet = true;
         }
         return bRet;
      }
      #endregion


      #region Chart Infobox Management
      public void SetInfoBoxLabels(string topLeft, string topRight, string bottomLeft, string bottomRight, bool bRefesh = true)
      {
         try
         {
            m_TopLeftLabel = topLeft;
            m_TopRightLabel = topRight;
            m_BottomLeftLabel = bottomLeft;
            m_BottomRightLabel = bottomRight;

            if (bRefesh)
               RefreshAll();
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
      }

      public void SetInfoBoxData(string topLeft, string topRight, string bottomLeft, string bottomRight, bool bRefesh = true)
      {
         try
         {
            m_TopLeftData = topLeft;
            m_TopRightData = topRight;
            m_BottomLeftData = bottomLeft;
            m_BottomRightData = bottomRight;

            if (bRefesh)
               RefreshAll();
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
      }

      public void SetInfoBoxLabel(InfoBox location, string label, bool bRefesh = true)
      {
         try
         {
            // InfoBox is tested as bit flags here, so one call can set several corners at once by
            // combining values.
            if ((location & InfoBox.TopLeft) != 0)
               m_TopLeftLabel = label;

            if ((location & InfoBox.TopRight) != 0)
               m_TopRightLabel = label;

            if ((location & InfoBox.BottomLeft) != 0)
               m_BottomLeftLabel = label;

            if ((location & InfoBox.BottomRight) != 0)
               m_BottomRightLabel = label;

            if (bRefesh)
               RefreshAll();
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
      }

      public void SetInfoBoxData(InfoBox location, string value, bool bRefesh = true)
      {
         try
         {
            if ((location & InfoBox.TopLeft) != 0)
               m_TopLeftData = value;

            if ((location & InfoBox.TopRight) != 0)
               m_TopRightData = value;

            if ((location & InfoBox.BottomLeft) != 0)
               m_BottomLeftData = value;

            if ((location & InfoBox.BottomRight) != 0)
               m_BottomRightData = value;

            if (bRefesh)
               RefreshAll();
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
      }

      public string GetInfoBoxLabel(InfoBox location)
      {
         string ret = string.Empty;
         try
         {
            // The getters compare for equality, so a combined-flags value matches no corner and
            // returns an empty string.
            if (location == InfoBox.TopLeft)
               ret = m_TopLeftLabel;

            if (location == InfoBox.TopRight)
               ret = m_TopRightLabel;

            if (location == InfoBox.BottomLeft)
               ret = m_BottomLeftLabel;

            if (location == InfoBox.BottomRight)
               ret = m_BottomRightLabel;
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return ret;
      }

      public string GetInfoBoxData(InfoBox location)
      {
         string ret = string.Empty;
         try
         {
            if (location == InfoBox.TopLeft)
               ret = m_TopLeftData;

            if (location == InfoBox.TopRight)
               ret = m_TopRightData;

            if (location == InfoBox.BottomLeft)
               ret = m_BottomLeftData;

            if (location == InfoBox.BottomRight)
               ret = m_BottomRightData;
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return ret;
      }
      #endregion


      #region Chart Error Ellipse Comms Management
      /// <summary>
      /// Get the ellipse scaling factor that is also scale dependent
      /// </summary>
      /// <returns></returns>
      public double GetErrorEllipseScaleFactor()
      {
         return m_ErrorEllipseScaleFactor;
      }

      /// <summary>
      /// Set the percentage of the frustrum width to which ellipse scale will grow
      /// Setting this avoids the need to have to reload or update the error ellipse
      /// values when the chart scale changes - simply update the scale and all is well!
      /// </summary>
      /// <param name="scale"></param>
      /// <param name="bRefesh"></param>
      public void SetErrorEllipseScaleFactor(double scale, bool bRefesh = true)
      {
         try
         {
            // The scale is stored on its own and applied when drawing, so existing ellipse values
            // follow changes in chart scale without being set again.
            m_ErrorEllipseScaleFactor = scale;

            if (bRefesh)
               RefreshAll();
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
      }
      #endregion

      #region Backdrop Management
      /// <summary>
      /// Set the width of all geometries when being rendered
      /// </summary>
      /// <param name="width"></param>
      /// <param name="bRefesh"></param>
      public void SetBackdropGeometryLineWidth(float width, bool bRefesh = true)
      {
         try
         {
            // One width applies to all backdrop geometry.
            m_BackdropGeometryLineWidth = width;

            if (bRefesh)
               RefreshAll();
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
      }
      #endregion

      
      #region Draw Object Management
      /// <summary>
      /// Set the size of the shape for a vehicle
      /// </summary>
      /// <param name="uid"></param>
      /// <param name="widthMetres"></param>
      /// <param name="heightMetres"></param>
      /// <param name="bRefesh"></param>
      /// <returns></returns>
      public bool SetObjectShapeRequiredSizeMetres(long uid, double widthMetres, double heightMetres, bool bRefesh = true)
      {
         bool bRet = false;
         try
         {
            if (m_ChartObjects.ContainsKey(uid))
            {
               var vehicle = m_ChartObjects[uid];
               // Only surface and subsea vehicles take a scalable size. For other types it returns
               // false and nothing changes.
               if (vehicle.ObjectType == ObjectType.SurfaceVehicle || vehicle.ObjectType == ObjectType.SubseaVehicle)
               {
                  vehicle.ScalableShapeRequiredSizeMetres = new SizeD(widthMetres, heightMetres);

                  if (bRefesh)
                     RefreshAll();

                  bRet = true;
               }
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }

      /// <summary>
      /// Set the shape for a vehicle to one of the shapes in the included stencil
      /// Alternatively, use the public API provided here to load an alternative stencil into memory
      /// and call this method. If you provide an invalid shape UID the current shape is left unchanged
      /// </summary>
      /// <param name="uid"></param>
      /// <param name="shapeUID"></param>
      /// <param name="bRefesh"></param>
      /// <returns></returns>
      public bool SetObjectShape(long uid, long shapeUID, bool bRefesh = true)
      {
         bool bRet = false;
         try
         {
            if (m_ChartObjects.ContainsKey(uid))
            {
               var vehicle = m_ChartObjects[uid];
               if (vehicle.ObjectType == ObjectType.SurfaceVehicle || vehicle.ObjectType == ObjectType.SubseaVehicle)
               {
                  // An unknown or NULL_UID shape leaves the current shape unchanged and returns
                  // false.
                  if (shapeUID != Utilities.NULL_UID && m_VesselGeometries.ContainsKey(shapeUID))
                  {
                     Geometry geometry = m_VesselGeometries[shapeUID];

                     vehicle.ScalableShapeUID                  = shapeUID;
                     vehicle.ScalableShape                     = geometry;
                     // Bounds come from the geometry in its own units.
                     vehicle.ScalableShapeBounds               = RectangleFFromRawRectangleF(geometry.GetBounds());
                     // The required size is reset to the shape's native bounds. Any earlier
                     // SetObjectShapeRequiredSizeMetres must be reapplied after a shape change.
                     vehicle.ScalableShapeRequiredSizeMetres   = new SizeD(vehicle.ScalableShapeBounds.Width, vehicle.ScalableShapeBounds.Height);

                     if (bRefesh)
                        RefreshAll();

                     bRet = true;
                  }
               }
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }

      private RectangleF RectangleFFromRawRectangleF(RawRectangleF rawRectangleF)
      {
         return RectangleFFromExtents(rawRectangleF.Left, rawRectangleF.Top, rawRectangleF.Right, rawRectangleF.Bottom);
      }

      private RectangleF RectangleFFromExtents(float left, float top, float right, float bottom)
      {
         // Converts edge coordinates to origin plus size. For example, left 2, top 5, right 10,
         // bottom 9 gives a rectangle at (2, 5) that is 8 wide and 4 high.
         return new RectangleF(left, top, right - left, bottom - top);
      }

      /// <summary>
      /// Set whether shape is visible or not
      /// </summary>
      /// <param name="uid"></param>
      /// <param name="bVisible"></param>
      /// <param name="bRefesh"></param>
      /// <returns></returns>
      public bool SetObjectShapeVisible(long uid, bool bVisible, bool bRefesh = true)
      {
         bool bRet = false;
         try
         {
            if (m_ChartObjects.ContainsKey(uid))
            {
               m_ChartObjects[uid].ScalableShapeVisible = bVisible;

               if (bRefesh)
                  RefreshAll();

               bRet = true;
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }
      #endregion


      #region Set Object Shape Color
      /// <summary>
      /// Change the line color of an object
      /// </summary>
      /// <param name="uid"></param>
      /// <param name="color"></param>
      /// <param name="bRefesh"></param>
      /// <returns></returns>
      public bool SetObjectShapeColor(long uid, System.Drawing.Color color, bool bRefesh = true)
      {
         bool bRet = false;
         if (m_ChartObjects.ContainsKey(uid))
         {
            m_ChartObjects[uid].LineColor = Utilities.ToColorF(color);
            if (bRefesh)
               RefreshAll();

            bRet = true;
         }
         return bRet;
      }
      #endregion


      #region Watch Circle Management
      /// <summary>
      /// Set the watch circle label to the desired value
      /// </summary>
      /// <param name="uid"></param>
      /// <param name="label"></param>
      /// <param name="bRefesh"></param>
      /// <returns></returns>
      public bool SetObjectSingleWatchCircleLabel(long uid, string label, bool bRefesh = true)
      {
         bool bRet = false;
         if (m_ChartObjects.ContainsKey(uid))
         {
            m_ChartObjects[uid].SingleWatchCircleLabel = label;
            if (bRefesh)
               RefreshAll();

            bRet = true;
         }
         return bRet;
      }

      /// <summary>
      /// Set the watch circle radius - set it to 0 if you wish to remove the circle
      /// </summary>
      /// <param name="uid"></param>
      /// <param name="radiusMetres"></param>
      /// <param name="bRefesh"></param>
      /// <returns></returns>
      public bool SetObjectSingleWatchCircleRadius(long uid, double radiusMetres, bool bRefesh = true)
      {
         bool bRet = false;
         if (m_ChartObjects.ContainsKey(uid))
         {
            // A radius of 0 removes the circle. Set the radius before the status.
            m_ChartObjects[uid].SingleWatchCircleRadiusMetres = radiusMetres;
            if (bRefesh)
               RefreshAll();

            bRet = true;
         }
         return bRet;
      }

      /// <summary>
      /// Set the visibility of the watch circle
      /// </summary>
      /// <param name="uid"></param>
      /// <param name="bVisible"></param>
      /// <param name="bRefesh"></param>
      /// <returns></returns>
      public bool SetObjectSingleWatchCircleVisibility(long uid, bool bVisible, bool bRefesh = true)
      {
         bool bRet = false;
         try
         {
            if (m_ChartObjects.ContainsKey(uid))
            {
               m_ChartObjects[uid].SingleWatchCircleVisible = bVisible;

               if (bRefesh)
                  RefreshAll();

               bRet = true;
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }

      /// <summary>
      /// Set watch circle status
      /// If in watch the circle will flash while out of watch it will turn blue
      /// Ensure to set the radius first
      /// </summary>
      /// <param name="uid"></param>
      /// <param name="ws"></param>
      /// <param name="bRefesh"></param>
      /// <returns></returns>
      public bool SetObjectSingleWatchCircleStatus(long uid, WatchStatus ws, bool bRefesh = true)
      {
         bool bRet = false;
         try
         {
            if (m_ChartObjects.ContainsKey(uid))
            {
               m_ChartObjects[uid].SingleWatchCircleStatus = ws;
               if (bRefesh)
                  RefreshAll();

               bRet = true;
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }
      #endregion


      #region Vehicle Ellipse Management
      /// <summary>
      /// Set the minor and major axis of the error ellipse
      /// </summary>
      /// <param name="uid"></param>
      /// <param name="errorMinor"></param>
      /// <param name="errorMajor"></param>
      /// <param name="thetaDegrees"></param>
      /// <param name="bRefesh"></param>
      /// <returns></returns>
      public bool SetObjectErrorEllipse(long uid, double errorMinor, double errorMajor, double thetaDegrees, bool bRefesh = true)
      {
         bool bRet = false;
         try
         {
            if (m_ChartObjects.ContainsKey(uid))
            {
               var cobj = m_ChartObjects[uid];
               cobj.ErrorEllipseMinorMetres = errorMinor;
               cobj.ErrorEllipseMajorMetres = errorMajor;
               cobj.ErrorEllipseTheta = thetaDegrees;

               if (bRefesh)
                  RefreshAll();

               bRet = true;
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }
      #endregion


      #region Consistant Path Management
      /// <summary>
      /// Add a path to the SSBL printout - drawn everytime
      /// </summary>
      /// <param name="rangeLineUID"></param>
      /// <param name="sourceUID"></param>
      /// <param name="destUID"></param>
      /// <param name="state"></param>
      /// <param name="lineWidth"></param>
      /// <param name="bShowArrow"></param>
      /// <param name="bRefresh"></param>
      /// <returns></returns>
      public bool AddStaticPath(long rangeLineUID, long sourceUID, long destUID, AcousticPathState state, float lineWidth = 3f, bool bShowArrow = true, bool bRefresh = true)
      {
         bool bRet = false;
         try
         {
            // Both endpoints must already be on the chart or nothing is added. The path copies
            // their types at this moment.
            if (m_ChartObjects.ContainsKey(sourceUID) && m_ChartObjects.ContainsKey(destUID))
            {
               var sourceObj = m_ChartObjects[sourceUID];
               var destObj = m_ChartObjects[destUID];

               var newStaticPath = new StaticPath(rangeLineUID, sourceObj.UID, sourceObj.ObjectType, destObj.UID, destObj.ObjectType, state, lineWidth, bShowArrow);
               // Duplicate UIDs are not checked, so adding the same rangeLineUID twice stores two
               // paths. RemoveStaticPath removes all of them.
               m_StaticPaths.Add(newStaticPath);

               if (bRefresh)
                  RefreshAll();

               bRet = true;
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }

      /// <summary>
      /// Remove SSBL path from the printout
      /// </summary>
      /// <param name="rangeLineUID"></param>
      /// <param name="bRefesh"></param>
      /// <returns></returns>
      public bool RemoveStaticPath(long rangeLineUID, bool bRefesh = true)
      {
         bool bRet = false;
         try
         {
            // An unknown UID removes nothing but still returns true.
            m_StaticPaths.RemoveAll(srl => srl.UID == rangeLineUID);

            if (bRefesh)
               RefreshAll();

            bRet = true;
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }
      #endregion

      #region Pulsed Path Management
      /// <summary>
      /// Show the pulse, destroy the pulse once it has completed a rotation 
      /// </summary>
      /// <param name="sourceUID"></param>
      /// <param name="destUID"></param>
      /// <param name="state"></param>
      /// <param name="lineWidth"></param>
      /// <param name="bShowArrow"></param>
      /// <param name="bRefresh"></param>
      /// <returns></returns>
      public bool PulseAcousticPath(long sourceUID, long destUID, AcousticPathState state, float lineWidth = 3f, bool bShowArrow = true, bool bRefresh = true)
      {
         bool bRet = false;
         try
         {
            if (m_ChartObjects.ContainsKey(sourceUID) && m_ChartObjects.ContainsKey(destUID))
            {
               var sourceObj = m_ChartObjects[sourceUID];
               var destObj = m_ChartObjects[destUID];

               // Each call appends a new pulse, so repeated calls for the same pair stack up as
               // separate entries.
               var newPath = new PulsedAcousticPath(sourceObj.UID, sourceObj.ObjectType, destObj.UID, destObj.ObjectType, state, lineWidth, bShowArrow);
               // Nothing here removes pulses; they stay in this list until RemoveAllObjects clears
               // it.
               m_PulsedAcousticPaths.Add(newPath);

               if (bRefresh)
                  RefreshAll();

               bRet = true;
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
         return bRet;
      }
      #endregion
   }
}
