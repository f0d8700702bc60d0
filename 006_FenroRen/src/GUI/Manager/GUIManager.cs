/*
 * A shared registry of IDisplay targets that passes each begin and stop request for a DataObj to
 * every registered display, in registration order. Instance creates one manager on first access,
 * but the public constructor also allows separate instances, each with its own list.
 */
using FenroRen.GUI.Model;
using FenroRen.ObjM.Extend;
using FenroRen.ObjM.Model;
using System.Collections.Generic;

namespace FenroRen.GUI.Manager
{
    public class GUIManager
    {
        private static GUIManager _Instnace = null;
        public static GUIManager Instance
        {
            get
            {
                if (GUIManager._Instnace == null)
                {
                    GUIManager._Instnace = new GUIManager();
                }
                return GUIManager._Instnace;
            }
        }
        public void BeginDisplay(DataObj dataIn)
        {
            foreach (var disply in listdisplay)
            {
                disply.BeginDisplay(dataIn);
            }
        }
        public void StopDisplay(DataObj dataIn)
        {
            foreach (var disply in listdisplay)
            {
                disply.StopDisplay(dataIn);
            }
        }
        private List<IDisplay> listdisplay = new List<IDisplay>();


        /// <summary>
        /// Duplicates are found by reference comparison and ignored, so a display registered twice
        /// is still called once per broadcast.
        /// </summary>
        public void registerDisplay(IDisplay display)
        {
            foreach (var disply in listdisplay)
            {
                if (disply == display)
                {
                    return;
                }
            }
            listdisplay.Add(display);
        }
        public void unregisterDisplay(IDisplay display)
        {
            foreach (var disply in listdisplay)
            {
                if (disply == display)
                {
                    // Returning right after Remove ends the loop before the changed list is
                    // enumerated again, which would otherwise throw.
                    listdisplay.Remove(display);
                    return;
                }
            }
        }
        public GUIManager()
        {

        }
    }
}
