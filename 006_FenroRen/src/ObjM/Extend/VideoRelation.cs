/*
 * Reads the camera links kept on mete and object view models. Only a MeteVM carries per-mete
 * relations; any other VMObjBase counts as having none. Lookups that return one camera or relation
 * demand exactly one relation, while the HasCamera checks accept one or more, so a mete with two
 * relations has a camera but gets null from GetCamera.
 */
#region using system library


#region import system namespace


#endregion

#region import thirdty namespace


#endregion

#region import business namespace

using FenroRen.ObjM.VM;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.Manager;

using GARNOVIA.Common;
#endregion

#region import common namespace

#endregion


#endregion

namespace FenroRen.ObjM.Extend
{
    public static class VideoRelation
    {
        public static ObjMonitoredVM GetCamera(this VMObjBase<MeteInstance> mete)
        {
            MeteVM meteVM = mete as MeteVM;
            if(meteVM != null)
            {
                // Zero or several relations both give null; with exactly one, the camera is
                // resolved from its cameraId.
                if(meteVM.VideoRelations.Count == 1)
                {
                     return ObjCfgManager.Instance.FindWorthObj(meteVM.VideoRelations[0].cameraId) ;
                }
            }
            return null;
        }
        public static bool HasCamera(this VMObjBase<MeteInstance> mete)
        {
            MeteVM meteVM = mete as MeteVM;
            if (meteVM != null)
            {
                return meteVM.VideoRelations != null && meteVM.VideoRelations.Count >= 1;
            }
            return false;
        }

        public static bool HasCamera(this ObjMonitoredVM obj)
        {
            // An object-level relation is enough; otherwise the metes in MetesView are checked in
            // turn and the first one with a relation gives true.
            if(obj.VideoRelations.Count == 0)
            {
                foreach(VMObjBase<MeteInstance> meteVM in obj.MetesView)
                {
                    if(HasCamera(meteVM))
                    {
                        return true;
                    }
                }
            }else
            {
                return true;
            }
            
            return false;
        }

        public static JsVideoRelation GetVideoRelation(this VMObjBase<MeteInstance> mete)
        {
            MeteVM meteVM = mete as MeteVM;
            if (meteVM != null)
            {
                if (meteVM.VideoRelations.Count == 1)
                {
                    return meteVM.VideoRelations[0];
                }
            }
            return null;
        }
    }
}
