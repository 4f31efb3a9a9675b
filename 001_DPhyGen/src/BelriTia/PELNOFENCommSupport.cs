using System;
using System.Collections.Generic;
using System.Linq;
using BelriTia;

namespace BelriTia
{
   /// <summary>
   /// Tracks which devices this application holds through file-based semaphores. Device 0 in the
   /// first slot means offline.
   /// </summary>
   public class PELNOFENCommSupport : FileSemas
   {
      public PELNOFENComm m_pelnofenComm = new PELNOFENComm();

      // Current devices being used - default offline
      private List<int> m_curDevList = new List<int>()
      {
         0
      };

      public PELNOFENCommSupport(string appSemaBase)
      {
         m_fnBase = appSemaBase;
      }

      /// <summary>
      /// An empty list counts as offline, the same as device 0 in the first slot.
      /// </summary>
      public bool IsOffline()
      {
         return (m_curDevList.Count == 0 || m_curDevList[0] == 0);
      }

      public int GetFirstDev()
      {
         if (m_curDevList.Count == 0)
            return 0;
         else
            return m_curDevList[0];
      }

      public List<int> GetCurDevList()
      {
         List<int> retList = new List<int>();
         foreach (int dev in m_curDevList)
            retList.Add(dev);
         return retList;
      }

      /// <summary>
      /// Devices listed in keepIDs stay claimed, and the list then returns to the offline state.
      /// </summary>
      public void ReleaseCurDevList(int[] keepIDs)
      {
         foreach (int dev in m_curDevList)
         {
            if (!keepIDs.Contains(dev))
               ReleaseSema(dev);
         }
         m_curDevList.Clear();
         m_curDevList.Add(0);
      }

      /// <summary>
      /// All or nothing: on any failure, the devices newly claimed in this call are released and
      /// the current list is kept.
      /// </summary>
      public bool AcquireCurDevList(params int[] devIDs)
      {
         List<int> curDevList = new List<int>();
         curDevList.Clear();
         foreach (int dev in devIDs)
         {
            // Devices already held are not claimed again, and so are not released if a later claim
            // fails.
            if (!HaveSema(dev))
            {
               if (AcquireSema(dev))
               {
                  curDevList.Add(dev);
               }
               else
               {
                  foreach (int release in curDevList)
                  {
                     ReleaseSema(release);
                  }
                  return false;
               }
            }
         }
         // We've acquired all the devices we want to use, release all the old devices
         ReleaseCurDevList(devIDs);

         // Everything worked - keep the new boards
         m_curDevList.Clear();
         foreach (int devID in devIDs)
            m_curDevList.Add(devID);
         return true;
      }

   }

}
