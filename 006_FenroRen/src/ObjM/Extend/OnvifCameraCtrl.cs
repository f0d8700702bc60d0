/*
 * Extension methods that drive camera zoom, iris, 2D move and preset commands by handing them to
 * ParamCtrl.CtrlByMeteAliasName, where the profile string picks the mete by its alias id. Most
 * movement and preset calls queue the command on the thread pool and return at once, so the caller
 * gets control back before the camera command is sent. The iris calls and the ObjMonitored zoom
 * share one timestamp, _LastCtrlTime, and reject a call that comes within 50 ms of the last
 * accepted one; zoom also refuses to start while its own earlier worker still runs. GetPreset and
 * SetPreset run synchronously instead.
 */
#region using system library


#region import system namespace

using System;
using System.Collections.Generic;
using System.Threading;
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
    public static class OnvifCameraCtrl
    {
        /// <summary>
        /// Time of the last accepted iris or zoom call, shared by RelativeIrisAuto, RelativeIris
        /// and the ObjMonitored RelativeZoom; it starts at MinValue so the first call always passes
        /// the 50 ms check.
        /// </summary>
        private static DateTime _LastCtrlTime = DateTime.MinValue;

        /// <summary>
        /// Unwraps the view model and forwards to the ObjMonitored overload, so it goes through the
        /// same throttle and busy flag.
        /// </summary>
        public static Exception RelativeZoom(this ObjMonitoredVM camera, string profile, double dz)
        {
            return RelativeZoom(camera.Model, profile, dz);
        }

        public static Exception RelativeIrisAuto(this ObjMonitored camera, string profile)
        {
            // Throttle: a call at t=0 is accepted and stamps the time, one at t=30 ms gets the
            // 'ctrl too quick' exception without sending anything, and one at t=60 ms is accepted
            // again.
            TimeSpan span = DateTime.Now - _LastCtrlTime;
            if (span.TotalMilliseconds < 50) return new Exception("ctrl too quick");
            _LastCtrlTime = DateTime.Now;
            Exception exResult = null;
            // The work item runs later on a pool thread, and the method returns as soon as it is
            // queued.
            ThreadPool.QueueUserWorkItem(arm);
            return exResult;
            void arm(object state)
            {
                List<KeyValue> Pset = new List<KeyValue>();
                Pset.Add(new KeyValue() { name = "mode", value = "AUTO"});                
                // Sends an iris 'begin' with mode AUTO to the camera mete whose alias id equals
                // profile; false comes back when the object or mete can't be found or the server
                // reply is null.
                bool bSuccess = ParamCtrl.CtrlByMeteAliasName(camera.Id, profile, "iris", "begin", Pset);
                if(bSuccess)
                {
                    exResult = null;
                }else
                {
                    exResult = new Exception("ctrl error");
                }
            }
        }

        public static Exception RelativeIris(this ObjMonitored camera, string profile, double dz)
        {
            TimeSpan span = DateTime.Now - _LastCtrlTime;
            if (span.TotalMilliseconds < 50) return new Exception("ctrl too quick");
            _LastCtrlTime = DateTime.Now;
            Exception exResult = null;
            ThreadPool.QueueUserWorkItem(arn);
            return exResult;
            void arn(object state)
            {
                List<KeyValue> Pset = new List<KeyValue>();
                // The requested iris value goes out as the text of dz under the key 'value'.
                Pset.Add(new KeyValue() { name = "value", value = dz.ToString() });
                bool bSuccess = ParamCtrl.CtrlByMeteAliasName(camera.Id, profile, "iris", "begin", Pset);
                if (bSuccess)
                {
                    exResult = null;
                }
                else
                {
                    exResult = new Exception("ctrl error");
                }
            }
        }

        

        /// <summary>
        /// Set by the zoom worker for the whole begin, wait and stop sequence, so a new zoom is
        /// refused until that sequence finishes.
        /// </summary>
        private static volatile bool isBusy = false;
        public static Exception RelativeZoom(this ObjMonitored camera, string profile, double dz)
        {
            TimeSpan span = DateTime.Now - _LastCtrlTime;
            // Besides the shared 50 ms throttle, a zoom is refused while isBusy is set by a
            // running zoom worker.
            if (span.TotalMilliseconds < 50  || isBusy) return new Exception("ctrl too quick");
            _LastCtrlTime = DateTime.Now;
            Exception exResult = null;
            ThreadPool.QueueUserWorkItem(aro);
            return exResult;
            void aro(object state)
            {
                List<KeyValue> Pset = new List<KeyValue>();
                Pset.Add(new KeyValue() { name = "z", value = dz.ToString() });
                isBusy = true;
                bool bSuccess = ParamCtrl.CtrlByMeteAliasName(camera.Id, profile, "2DZoom", "begin", Pset);
                if (bSuccess)
                {
                    exResult = null;
                    // Zoom runs for a fixed 500 ms: after a successful 2DZoom begin the worker
                    // sleeps, then sends a 2DMove stop with the same z parameter, so a zoom of any
                    // dz ends about half a second later; when begin fails no stop is sent.
                    System.Threading.Thread.Sleep(500);
                    ParamCtrl.CtrlByMeteAliasName(camera.Id, profile, "2DMove", "stop", Pset);
                }
                else
                {
                    exResult = new Exception("ctrl error");
                }
                // Cleared on both paths so a failed zoom does not block later ones.
                isBusy = false;
            }
            
        }

        /// <summary>
        /// Queues a goto_preset command carrying the preset token to the mete's own object id and
        /// alias id, and returns true before it is sent, whatever the outcome.
        /// </summary>
        public static bool GotoPrest(this VMObjBase<MeteInstance> mete, string token)
        {
            System.Threading.ThreadPool.QueueUserWorkItem(arp);
            return true;
            void arp(object state)
            {
                List<KeyValue> Pset = new List<KeyValue>();
                Pset.Add(new KeyValue() { name = "token", value = token });
                ParamCtrl.CtrlByMeteAliasName(mete.Model.Obj.Id, mete.Model.MeteTemplate.AliasId, "goto_preset", null, Pset);
            }
        }

        public static bool GotoPrest(this ObjMonitoredVM obj, string token)
        {
            // Presets for a whole camera object are sent through its first stream mete.
            VMObjBase<MeteInstance> vmObj = obj.FirstStreamMete;
            return GotoPrest(vmObj, token) ;
        }

        /// <summary>
        /// Moves the related camera to the preset stored in the relation: the camera is looked up
        /// by relation.cameraId and the preset number is sent as its text token; returns false for
        /// a null relation or an unknown camera, otherwise the result of GotoPrest, which is true.
        /// </summary>
        public static bool GotoLogicPreset(JsVideoRelation relation)
        {
            if(relation != null)
            {
                ObjMonitoredVM cameraVM = ObjCfgManager.Instance.FindWorthObj(relation.cameraId);
                if(cameraVM != null)
                {
                    return GotoPrest(cameraVM, relation.preset.ToString());
                }
            }
            return false;
        }

        /// <summary>
        /// Only a MeteVM carries video relations; relation receives its single relation, or null
        /// when it has none or several, and in that case GotoLogicPreset returns false.
        /// </summary>
        public static bool GotoLogicPrest(this VMObjBase<MeteInstance> mete, out JsVideoRelation relation)
        {
            MeteVM meteVM = mete as MeteVM;
            if(meteVM != null)
            {
                relation = meteVM.GetVideoRelation();
                return GotoLogicPreset(relation);
            }
            relation = null;
            return false;
            
        }



        /// <summary>
        /// Queues a remove_preset command with the index as text and returns true at once.
        /// </summary>
        public static bool RemovePreset(this VMObjBase<MeteInstance> mete, int index)
        {
            System.Threading.ThreadPool.QueueUserWorkItem(arq);
            return true;
            void arq(object state)
            {
                List<KeyValue> Pset = new List<KeyValue>();
                Pset.Add(new KeyValue() { name = "index", value = index.ToString() });
                ParamCtrl.CtrlByMeteAliasName(mete.Model.Obj.Id, mete.Model.MeteTemplate.AliasId, "remove_preset", null, Pset);
            }
        }

        public static bool GetPreset(this VMObjBase<MeteInstance> mete, out List<KeyValue> tokens)
        {
            tokens = null;
            // A synchronous server read of the 'preset' data for this object and mete.
            JsDataQuery dataReture = ObjCfgManager.Instance.RefreshDataFromSvr(mete.Model.Obj.Id, mete.Model.Id, true, "preset", null);
            // Any reply yields true even without values; tokens stays null when meteValues is
            // null, and otherwise holds one pair per value in server order, e.g. two values give
            // two pairs, each with name from meteId and value from value.
            if(dataReture!= null)
            {
                if(dataReture.meteValues != null)
                {
                    tokens = new List<KeyValue>();
                    foreach (MeteValue mv in dataReture.meteValues)
                    {
                        KeyValue kv = new KeyValue();
                        kv.name = mv.meteId;
                        kv.value = mv.value;
                        tokens.Add(kv);
                    }                    
                }
                return true;
            }else
            {
                return false;
            }
            
        }

        /// <summary>
        /// Sends set_preset with the name and token synchronously and returns the controller's
        /// result, true when the server gave a non-null reply.
        /// </summary>
        public static bool SetPreset(this VMObjBase<MeteInstance> mete, string presetToken, string name)
        {
            List<KeyValue> Pset = new List<KeyValue>();
            Pset.Add(new KeyValue() { name = "name", value = name });
            Pset.Add(new KeyValue() { name = "token", value = presetToken });
            return ParamCtrl.CtrlByMeteAliasName(mete.Model.Obj.Id, mete.Model.MeteTemplate.AliasId, "set_preset", null, Pset);
        }

        public static Exception Begin2DMove(this ObjMonitoredVM cameraVM, string profile, double dx, double dy, bool begin)
        {
            return Begin2DMove(cameraVM.Model,profile, dx, dy, begin);
            
        }

        /// <summary>
        /// Starts or stops a 2D move with the X and Y values sent as text; unlike iris and zoom it
        /// is not throttled, and it returns as soon as the work item is queued.
        /// </summary>
        public static Exception Begin2DMove(this ObjMonitored camera, string profile, double dx, double dy, bool bBegin)
        {
            Exception exResult = null;
            ThreadPool.QueueUserWorkItem(arr);
            return exResult;
            #region imp
            void arr(object state)
            {
                List<KeyValue> Pset = new List<KeyValue>();
                Pset.Add(new KeyValue() { name = "X", value = dx.ToString() });
                Pset.Add(new KeyValue() { name = "Y", value = dy.ToString() });
                string action = null;
                if(bBegin)
                {
                    action = "begin";
                }else
                {
                    action = "stop";
                }
                bool bSuccess = ParamCtrl.CtrlByMeteAliasName(camera.Id, profile, "2DMove", action, Pset);
                if(!bSuccess)
                {
                    exResult = new Exception("ctrl error");
                }
            }
            #endregion
        }

        private class PresetInfo
        {
            public string token { get; set; }
        }
    }
}
