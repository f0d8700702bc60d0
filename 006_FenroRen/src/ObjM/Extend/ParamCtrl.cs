/*
 * Builds control commands for monitored objects and their metes and sends them to the server.
 * Every public path resolves an object and mete to ids, then ends in the generic CtrlImp, which
 * posts one JsCtrl to /metes/direct/metectrl/ through ObjCfgManager.EditProtocol and fills in the
 * current user's id and name. The bool overloads read success as a non-null string reply, and
 * lookups that find no object or mete return false or default(T) without contacting the server.
 */
#region using system library


#region import system namespace

using System.Collections.Generic;
#endregion

#region import thirdty namespace


#endregion

#region import business namespace

using FenroRen.ObjM.VM;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.Manager;
using FenroRen.User.Mananager;

using GARNOVIA.Common;
#endregion

#region import common namespace

#endregion


#endregion


namespace FenroRen.ObjM.Extend
{
    public static class ParamCtrl
    {

        #region imp
        /// <summary>
        /// Sent, as text, as the mete id on every open or close command.
        /// </summary>
        private static int OPEN_CLOSE = 120201001;
        #region Open
        private static T OpenClose<T>(ObjMonitoredVM obj, int openClose)
        {
            List<KeyValue> Pset = new List<KeyValue>();
            Pset.Add(new KeyValue("value", openClose.ToString()));
            // Open sends value 1 and close value 0, with command and alias both 'OPEN_CLOSE', an
            // empty action and control type 4.
            return CtrlImp<T>(obj.Id, OPEN_CLOSE.ToString(), "OPEN_CLOSE", "", "OPEN_CLOSE", Pset, 4);
        }

        public static bool Open(this ObjMonitoredVM obj)
        {
            // Success means the server returned a non-null reply string.
            return OpenClose<string>(obj, 1) != null;
        }
        public static bool Close(this ObjMonitoredVM obj)
        {
            return OpenClose<string>(obj, 0) != null;
        }
        public static T Open<T>(this ObjMonitoredVM obj)
        {
            return OpenClose<T>(obj, 1);
        }
        public static T Close<T>(this ObjMonitoredVM obj)
        {
            return OpenClose<T>(obj, 0);
        }
        #endregion


        private static T CtrlImp<T>(string objId, string meteId, string cmdName, string action, string aliasId, List<KeyValue> paramsSet, int ctrlTypeSet)
        {
            // When cmdName is null or empty, the alias id doubles as the command name.
            return ObjCfgManager.Instance.EditProtocol<JsCtrl, T>("/metes/direct/metectrl/", new JsCtrl()
            {
                cmdName = string.IsNullOrEmpty(cmdName) ? aliasId : cmdName,
                action = action,
                objId = objId,
                userId = UserManager.Instance.UserId.ToString(),
                @params = paramsSet,
                meteId = meteId,
                aliasMeteName = aliasId,
                ctrType = ctrlTypeSet,
                userName = UserManager.Instance.UserName
            });
        }

        private static bool CtrlImp(string objId, string meteId, string cmdName, string action, string aliasId, List<KeyValue> paramsSet, int ctrlTypeSet)
        {
            string big = CtrlImp<string>(objId, meteId, cmdName, action, aliasId, paramsSet, ctrlTypeSet);
            return big != null;
        }


        /// <summary>
        /// Returns default(T) when mete is null; otherwise the command goes to the mete's object
        /// id, its own id, its template alias id and its control type.
        /// </summary>
        public static T Ctrl<T>(this VMObjBase<MeteInstance> mete, string cmdName, string action, List<KeyValue> paramsSet)
        {
            if(mete != null)
            {
                return CtrlImp<T>(mete.Model.Obj.Id, mete.Model.Id, cmdName, action, mete.Model.MeteTemplate.AliasId, paramsSet, mete.Model.CtrlType);
            }
            return default(T);
            

        }


        public static bool Ctrl(this MeteInstance mete, string cmdName, string action, List<KeyValue> paramsSet)
        {
            if(mete != null)
            {
                return CtrlImp(mete.Obj.Id, mete.Id, cmdName, action, mete.MeteTemplate.AliasId, paramsSet, mete.CtrlType);
            }
            return false;
        }

        public static bool Ctrl(this VMObjBase<MeteInstance> mete, string cmdName, string action, List<KeyValue> paramsSet)
        {
            if(mete != null)
            {
                return CtrlImp(mete.Model.Obj.Id, mete.Model.Id, cmdName, action, mete.Model.MeteTemplate.AliasId, paramsSet, mete.Model.CtrlType);
            }
            return false;
        }


        public static T CtrlByMeteId<T>(this ObjMonitoredVM obj, string meteId, string cmdName, string action, List<KeyValue> paramsSet)
        {
            // Finds the mete on this object by id; if none matches, nothing is sent.
            VMObjBase<MeteInstance> meteInstance = obj.FindMete(meteId);
            if (meteInstance != null)
            {
                return Ctrl<T>(meteInstance, cmdName, action, paramsSet);
            }
            return default(T);

        }

        public static bool CtrlByMeteId(this ObjMonitoredVM obj, string meteId, string cmdName, string action, List<KeyValue> paramsSet)
        {
            VMObjBase<MeteInstance> meteInstance = obj.FindMete(meteId);
            if (meteInstance != null)
            {
                return Ctrl(meteInstance, cmdName, action, paramsSet);
            }
            return false;
        }

        

        public static bool Ctrl(string objId, string meteId, string cmdName, string action, List<KeyValue> paramsSet)
        {
            // Resolves the object id through ObjCfgManager; an unknown object returns false.
            ObjMonitoredVM obj = ObjCfgManager.Instance.FindWorthObj(objId);
            if (obj != null)
            {
                return CtrlByMeteId(obj, meteId, cmdName, action, paramsSet);                 
            }
            return false;         
        }



        /// <summary>
        /// Used by the camera extensions, where aliasName is the profile: both the object and a
        /// mete with that alias id must be found, or false comes back without sending.
        /// </summary>
        public static bool CtrlByMeteAliasName(string objId, string aliasName, string cmdName, string action, List<KeyValue> paramsSet)
        {
            ObjMonitoredVM obj = ObjCfgManager.Instance.FindWorthObj(objId);
            if (obj != null)
            {
                VMObjBase<MeteInstance> meteInstance = obj.FindMeteByAliasId(aliasName);
                if (meteInstance != null)
                {
                    return Ctrl(meteInstance, cmdName, action, paramsSet);
                }
            }
            return false;
        }
        #endregion
    }
}
