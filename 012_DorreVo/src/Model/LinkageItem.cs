/*
 * Attaches a linkage to what it should watch and detaches it again through one pair of calls:
 * Register stores the linkage and hooks it up, and UnRegister later removes that same stored
 * instance, so Register has to run first. GlobalAlarmTarget hands the linkage straight to the
 * alarm manager singleton. TargetSelector narrows the monitored objects in stages, first by area,
 * then by object, then by meter template id. It adds the linkage to each matching meter and keeps
 * those meters in a list that UnRegister walks.
 */
using FenroRen;
using FenroRen.ObjM.VM;
using DorreVo.Model.ParamType;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorreVo.Model
{
    /// <summary>
    /// Base for linkage targets; subclasses keep the linkage passed to Register so that UnRegister
    /// can remove that exact instance.
    /// </summary>
    public abstract class Target
    {
        public abstract void Register(ILinkage linkage);
        public abstract void UnRegister();

    }

    public class GlobalAlarmTarget : Target
    {
        /// <summary>
        /// Kept so UnRegister can pass the same instance to RemoveLinkage.
        /// </summary>
        private ILinkage _linkage;
        public override void Register(ILinkage linkage)
        {
            _linkage = linkage;
            FenroRen.Alarm.Manager.AlarmManager.Instance.AddLinkage(linkage);
        }
        public GlobalAlarmTarget(jsObj.JsAlarmMeteTarget meteTaget)
        {
            this.meteTaget = meteTaget;
        }
        public jsObj.JsAlarmMeteTarget meteTaget { get; set; }

        public override void UnRegister()
        {
            FenroRen.Alarm.Manager.AlarmManager.Instance.RemoveLinkage(_linkage);
        }
    }

    public class TargetSelector : Target
    {
        /// <summary>
        /// Set by Register; UnRegister does nothing while it is still null.
        /// </summary>
        private ILinkage _Linkage;

        public TargetSelector(jsObj.JsTargetBase areaTarget, jsObj.JsTargetBase objTarget, jsObj.JsAlarmMeteTarget meteTaget)
        {
            this.areaTarget = areaTarget;
            this.objTarget = objTarget;
            this.meteTaget = meteTaget;
        }

        public jsObj.JsTargetBase areaTarget { get; set; }
        public jsObj.JsTargetBase objTarget { get; set; }
        public jsObj.JsAlarmMeteTarget meteTaget { get; set; }
        /// <summary>
        /// Meters that Register added the linkage to, walked by UnRegister to remove it again.
        /// </summary>
        List<MeteVM> _MeteRegistered = new List<MeteVM>();

        public override void Register(ILinkage linkage)
        {
            _Linkage = linkage;
            // Each stage either replaces or narrows objs; whatever it holds after the object stage
            // is what the mete stage walks.
            IEnumerable<ObjMonitoredVM> objs = null;
            ObjMonitoredVM tObj = null;

            // Area stage: a failed catalog or template lookup, or an unknown type, throws and
            // aborts Register before anything is attached; TO_ALL leaves objs null so the object
            // stage searches globally.
            if (areaTarget != null)
                switch (areaTarget.type)
                {
                    case jsObj.OBJ_TARGET_TYPE.TO_ALL:
                        break;
                    case jsObj.OBJ_TARGET_TYPE.TO_ALL_BY_CATALOG:
                        objs = FenroRen.ObjM.Extend.ObjClassification.FindObjsByAreaCatalog(areaTarget.catalog);
                        if (objs == null)
                            throw new Exception("not mete found");
                        break;
                    case jsObj.OBJ_TARGET_TYPE.TO_ALL_BY_TEMPLATE:
                        // With no template id the area filter is skipped and objs stays null, so
                        // the object stage searches all objects instead.
                        if (areaTarget.templateId != null)
                        {
                            objs = FenroRen.ObjM.Extend.ObjClassification.FindObjsByAreaTemplate(areaTarget.templateId);
                            if (objs == null)
                                throw new Exception("not mete found");
                        }
                        break;
                    case jsObj.OBJ_TARGET_TYPE.TO_ID:
                        objs = FenroRen.ObjM.Extend.ObjClassification.FindObjsByAreaId(areaTarget.id.ToString());
                        break;
                    default:
                        throw new Exception("not mete found");
                }

            // Object stage: failures here only log and leave Register running with whatever objs
            // already holds.
            if (objTarget != null)
                switch (objTarget.type)
                {
                    case jsObj.OBJ_TARGET_TYPE.TO_ALL:
                        break;
                    case jsObj.OBJ_TARGET_TYPE.TO_ALL_BY_CATALOG:
                        // Where is lazy, so this filter runs only when the mete stage enumerates
                        // objs; an area result of five objects, two with this catalog, leaves two.
                        if (objs != null)
                            objs = objs.Where(x => x.Model.Template.Catalog == objTarget.catalog);
                        else
                            objs = FenroRen.ObjM.Extend.ObjClassification.FindObjsByCatalog(objTarget.catalog);

                        // This check can only catch the global lookup returning null; a Where
                        // result is never null even when it matches nothing.
                        if (objs == null)
                            TelsaFen.Common.LogHelper.Error(this, "not obj found by catalog:" + objTarget.catalog);
                        break;
                    case jsObj.OBJ_TARGET_TYPE.TO_ALL_BY_TEMPLATE:
                        if (objs != null)
                            objs = objs.Where(x => x.Model.Template.Id == objTarget.templateId);
                        else
                            objs = FenroRen.ObjM.Extend.ObjClassification.FindObjsByTemplateId(objTarget.templateId);

                        if (objs == null)
                            TelsaFen.Common.LogHelper.Error(this, "not obj found by templateid:" + objTarget.templateId);
                        break;
                    case jsObj.OBJ_TARGET_TYPE.TO_ID:
                        // An object found by id replaces objs outright rather than filtering the
                        // area result; if none is found, objs keeps what the area stage produced.
                        tObj = FenroRen.ObjM.Manager.ObjCfgManager.Instance.FindWorthObj(objTarget.id.ToString());
                        if (tObj == null)
                            TelsaFen.Common.LogHelper.Error(this, "not obj found by objid:" + objTarget.id);
                        else
                            objs = new List<ObjMonitoredVM>() { tObj };
                        break;
                    default:
                        // Unknown object types log and keep the area result.
                        TelsaFen.Common.LogHelper.Error(this, "not obj found:" + objTarget.type);
                        break;
                }

            // Every area and every object (TO_ALL or none at both stages): all objects.
            if ((areaTarget == null || areaTarget.type == jsObj.OBJ_TARGET_TYPE.TO_ALL)
                && (objTarget == null || objTarget.type == jsObj.OBJ_TARGET_TYPE.TO_ALL))
            {
                // Set after both switches so it overrides the null that both stages leave in this
                // case.
                objs = FenroRen.ObjM.Manager.ObjCfgManager.Instance.ObjWorthViews;
            }

            // With no meter target nothing is attached; only TO_ID is handled, and other types
            // throw after the object stages have run.
            if (meteTaget != null)
            {
                switch (meteTaget.type)
                {

                    case jsObj.METE_TARGET_TYPE.TO_ID:
                        // With objs null (a lookup that found nothing) nothing is attached and no
                        // error is raised.
                        if (objs != null)
                        {
                            foreach (var _obj in objs)
                            {
                                foreach (var _mete in _obj.MetesView)
                                {
                                    // Matches on the meter template id, so the same kind of meter
                                    // is picked on every selected object; three objects each
                                    // carrying that template give three registrations.
                                    if (((FenroRen.Template.Model.Mete)_mete.Model.MeteTemplate).Id == meteTaget.id.ToString())
                                    {
                                        // Meters that are not MeteVM are skipped and never
                                        // recorded, so UnRegister leaves them alone.
                                        var vMete = _mete as MeteVM;
                                        if (vMete != null)
                                        {
                                            vMete.AddLinkage(linkage);
                                            _MeteRegistered.Add(vMete);
                                        }
                                    }
                                }
                            }
                        }

                        break;
                    default:
                        throw new Exception("not mete found");
                }
            }

        }

        /// <summary>
        /// Removes the stored linkage from each meter that Register recorded; nothing happens if
        /// Register never ran.
        /// </summary>
        public override void UnRegister()
        {
            if (_Linkage != null)
                foreach (var _mete in _MeteRegistered)
                {
                    _mete.RemoveLinkage(_Linkage);
                }

        }

    }



}
