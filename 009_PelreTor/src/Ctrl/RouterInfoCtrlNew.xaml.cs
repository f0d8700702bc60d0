/*
 * Implements a WPF control for editing the router parameters of a monitored object, with the
 * edited router object held in DataContext and read by every other method. BindData takes the
 * first JsRouterEx in the relation's Property list, or builds a default one whose gateway values
 * come from the nearest ancestor holding a router or gateway info. Validate checks the channel
 * text box and, when asked, checks that no stored router already uses the same gateway and param.
 * The save button first checks the gateway id and asks the user to confirm. It then calls
 * ConfigManager.SaveRouter and, only on success, copies the new values into the cached relation.
 */
using FenroRen.ManagerBase;
using FenroRen.ObjM.Model;
using FenroRen.Template.Model;
using FenroRen.User.Mananger;
using TelsaFen.Common;
using SolteVan.Ctrl;
using SolteVan.Windows;
using PelreTor.Manager;
using PelreTor.Model;
using PelreTor.Model.JsObjEx;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using TELSAFEN;
using TELSAFEN.JSONRPC;

namespace PelreTor.Ctrl
{
    /// <summary>
    /// RouterInfoCtrlNew.xaml 的交互逻辑
    /// </summary>
    public partial class RouterInfoCtrlNew : UserControl, IConfigValidator
    {
        /// <summary>
        /// Raised by Ctrl_GotFocus with this control as sender, so listeners see the whole control
        /// instead of the inner element that took focus.
        /// </summary>
        public event RoutedEventHandler CtrlGotFocus;
        public RouterInfoCtrlNew()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A call with no arguments binds to this parameterless overload rather than the
        /// optional-parameter one, so it never runs the duplicate-channel check.
        /// </summary>
        public bool Validate()
        {
            decimal tmp = 0;
            if (!string.IsNullOrEmpty(txtRouterParam.Text))
            {
                // Uses decimal parsing, so any decimal text passes, for example "12" or "1.5",
                // while "abc" fails and refocuses the box.
                if (!decimal.TryParse(txtRouterParam.Text, out tmp))
                {
                    UIExtend.Tips(string.Format(TelsaFen.Common.IsFitLanguageService.GetString("LNG_DataFormatError"), TelsaFen.Common.IsFitLanguageService.GetString("LNG_ChannelNoM"), TelsaFen.Common.IsFitLanguageService.GetString("LNG_IntType")));
                    txtRouterParam.Focus();
                    return false;
                }
            }
            else
            {
                UIExtend.Tips(TelsaFen.Common.IsFitLanguageService.GetString("LNG_ChannelNoM") + TelsaFen.Common.IsFitLanguageService.GetString("LNG_CanNotNull"));
                txtRouterParam.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// The duplicate check runs only when true is passed explicitly, and only after the text
        /// has passed the empty and format checks.
        /// </summary>
        public bool Validate(bool isnew = false)
        {
            decimal tmp = 0;
            if (!string.IsNullOrEmpty(txtRouterParam.Text))
            {
                if (!decimal.TryParse(txtRouterParam.Text, out tmp))
                {
                    UIExtend.Tips(string.Format(TelsaFen.Common.IsFitLanguageService.GetString("LNG_DataFormatError"), TelsaFen.Common.IsFitLanguageService.GetString("LNG_ChannelNoM"), TelsaFen.Common.IsFitLanguageService.GetString("LNG_IntType")));
                    txtRouterParam.Focus();
                    return false;
                }
            }
            else
            {
                UIExtend.Tips(TelsaFen.Common.IsFitLanguageService.GetString("LNG_ChannelNoM") + TelsaFen.Common.IsFitLanguageService.GetString("LNG_CanNotNull"));
                txtRouterParam.Focus();
                return false;
            }

            if (isnew)
            {
                //--- 通道号不能重复
                if (checkChannelisExists())
                {
                    UIExtend.Tips(string.Format(TelsaFen.Common.IsFitLanguageService.GetString("LNG_ChannelNoRepeat"), txtRouterParam.Text, " " + txtRouterParam.Text + " "));
                    txtRouterParam.Focus();
                    return false;
                }
            }
            return true;
        }

        //检测网关参数是否合法--通道是否重复
        public bool checkChannelisExists()
        {
            bool result = false;
            // Reads the bound object as a JsRouter, the type also accepted by BindData_1.
            FenroRen.ObjM.JsObj.JsRouter router = this.DataContext as FenroRen.ObjM.JsObj.JsRouter;

            string gatwayId = router.gatewayId;
            string param = router.param;
            //注意：参数可以不存在，当首次添加设备时，参数是不存在的，需要你先确保网关添加好之后再添加设备
            string sql = "select 1 ret";
            // If the lookup finds a non-empty SQL template, it replaces the initial "select 1 ret"
            // text, and the query runs only in that case.
            SqlManager.Instance.SQLdefineCache.TryGetValue("GetRouterById", out sql);
            if (!string.IsNullOrEmpty(sql))
            {
                // Fills the template's first placeholder with "-1" before querying the rows as
                // JsRouterEx.
                sql = string.Format(sql, "-1");
                List<JsRouterEx> objRelationNew = SqliteOper.Instance.GetLstFromDB<JsRouterEx>(sql);
                if (objRelationNew.Count > 0)
                {
                    foreach (JsRouterEx item in objRelationNew)
                    {
                        // Rows with an empty param are skipped. A match needs both gatewayId and
                        // param to be equal, for example gateway "3" with param "5" against a
                        // stored row with gateway "3" and param "5" returns true.
                        if (!string.IsNullOrEmpty(item.param))
                        {
                            if (item.gatewayId == gatwayId && item.param == param)
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        //设置路由器参数
        public void BindData(ObjRelation objRelation)
        {
            JsRouterEx routerEx = null;
            // Only the first JsRouterEx in the Property list is used. Later ones are ignored.
            foreach (object obj in objRelation.Property)
            {
                if (obj is JsRouterEx)
                {
                    routerEx = (JsRouterEx)obj;
                    break;
                }
            }

            if (routerEx == null)
            {
                routerEx = CreateDefaultRouter(objRelation);
            }
            this.DataContext = routerEx;
        }
        public void BindData_1(FenroRen.ObjM.JsObj.JsRouter Router)
        {
            this.DataContext = Router;
        }

        /// <summary>
        /// 创建路由器
        /// </summary>
        /// <param name="objRelation"></param>
        /// <returns></returns>
        private JsRouterEx CreateDefaultRouter(ObjRelation objRelation)
        {
            JsRouterEx router = new JsRouterEx();
            router.objId = objRelation.Monitored.Id;
            // ObjInstanceId is the string form of the object id, which later becomes the
            // parentIdInGateway of child routers built from this one.
            router.ObjInstanceId = router.objId.ToString();
            // A gateway object is its own gateway. Any other object inherits gatewayId, meteId and
            // the parent's instance id from the nearest ancestor found by GetParentRouter. If none
            // is found, gatewayId keeps its default, and CheckRouterParams then rejects the save
            // unless that default is a positive integer.
            if (objRelation.Monitored.Template.IsGateWay)
            {
                router.gatewayId = objRelation.Monitored.Id;
            }
            else
            {
                JsRouterEx parentRouter = GetParentRouter(objRelation.Monitored.ParentId);
                if (parentRouter != null)
                {
                    router.gatewayId = parentRouter.gatewayId;
                    router.parentIdInGateway = parentRouter.ObjInstanceId;
                    router.meteId = parentRouter.meteId;
                }
            }
            return router;
        }

        /// <summary>
        /// 获取父路由器
        /// </summary>
        /// <param name="objId"></param>
        /// <returns></returns>
        private JsRouterEx GetParentRouter(string objId)
        {
            JsRouterEx parentRouter = null;
            // Searches the relations held in ConfigManager.Instance.ViewRelations. If no relation
            // matches the id, the method returns null.
            ObjRelation parentRelation = ConfigManager.Instance.FindObjRelation(objId, ConfigManager.Instance.ViewRelations);
            if (parentRelation != null)
            {
                object obj;
                foreach (object propObj in parentRelation.Property)
                {
                    obj = propObj;
                    if (obj is JsRouterEx)
                    {
                        parentRouter = (JsRouterEx)obj;
                        break;
                    }
                }
                if (parentRouter == null)
                {
                    // Used only when the relation has no router. The loop does not break, so with
                    // several gateway info entries the last one supplies the gatewayId and
                    // parentIdInGateway of the synthetic router.
                    foreach (object propObj in parentRelation.Property)
                    {
                        obj = propObj;
                        if (obj is JsGatewayInfoEx)
                        {
                            JsGatewayInfoEx gatewayInfo = (JsGatewayInfoEx)obj;
                            parentRouter = new JsRouterEx();
                            parentRouter.gatewayId = gatewayInfo.gatewayId;
                            parentRouter.parentIdInGateway = gatewayInfo.ObjInstanceId;
                        }
                    }
                }

                if (parentRouter != null)
                {
                    return parentRouter;
                }
                else
                {
                    if (parentRelation.Monitored.Parent != null)
                    {
                        // Walks one level up at a time through Monitored.Parent until a router or
                        // gateway info is found, and returns null at the top of the tree.
                        return GetParentRouter(parentRelation.Monitored.Parent.Id);
                    }
                }
            }
            return null;
        }

        private void BindRouterMetes(ObjRelation objRelation)
        {
            List<FenroRen.ObjM.Model.MeteInstance> allMetes = new List<MeteInstance>();
            if (objRelation.Monitored.Metes != null)
            {
                allMetes.AddRange(objRelation.Monitored.Metes);
            }
            // With two or more metes, a "please select" entry with an empty value is placed first.
            // A single mete is therefore preselected, while several leave the placeholder selected
            // at index 0.
            if (allMetes.Count > 1)
            {
                MeteRef meteRef = new MeteRef(TelsaFen.Common.IsFitLanguageService.GetString("LNG_PleaseSelect"), "");
                allMetes.Insert(0, new MeteInstance(meteRef));
            }
            cmbRouterMetes.ItemsSource = allMetes;
            cmbRouterMetes.SelectedIndex = 0;
        }

        private void Ctrl_GotFocus(object sender, RoutedEventArgs e)
        {
            if (CtrlGotFocus != null)
            {
                CtrlGotFocus(this, e);
            }
        }

        private void btnSaveRouter_Click(object sender, RoutedEventArgs e)
        {
            // The gateway check runs before the confirmation dialog, so the user is never asked to
            // confirm a router that has no valid gateway.
            if (!CheckRouterParams()) return;
            JsRouterEx tempRouter = this.DataContext as JsRouterEx;
            // When DataContext is not a JsRouterEx, for example a plain router bound through
            // BindData_1, the click does nothing.
            if (tempRouter != null)
            {
                if (MsgBox.Question(TelsaFen.Common.IsFitLanguageService.GetString("LNG_ConfirmUpdateRouterParam")) == MessageBoxResult.Yes)
                {
                    SendError error = ConfigManager.Instance.SaveRouter(tempRouter);
                    if (error != null)
                    {
                        MsgBox.Error(TelsaFen.Common.IsFitLanguageService.GetString("LNG_SaveRouterParamFailed") + error.ErrMessage);
                    }
                    else
                    {
                        // The cached relation is updated only after SaveRouter returns no error,
                        // so a failed save leaves the local view unchanged.
                        UpdateRouterValue(tempRouter);
                    }
                }
            }
        }

        private bool CheckRouterParams()
        {
            JsRouterEx tempRouter = this.DataContext as JsRouterEx;
            if (tempRouter != null)
            {
                int gatewayNo;
                // Passes only for a gatewayId that parses as an integer greater than zero. For
                // example "7" passes, while "0", "" or null show the tip and stop the save.
                if (!(int.TryParse(tempRouter.gatewayId, out gatewayNo) && gatewayNo > 0))
                {
                    UIExtend.Tips(TelsaFen.Common.IsFitLanguageService.GetString("LNG_ConfigRouterParam"));
                    return false;
                }
            }
            return true;
        }

        private void UpdateRouterValue(JsRouterEx tempRouter)
        {
            ObjRelation objRelation = ConfigManager.Instance.FindObjRelation(tempRouter.objId.ToString(), ConfigManager.Instance.ViewRelations);
            if (objRelation != null)
            {
                bool hasRouter = false;
                // Every JsRouter entry in the list gets the new param and parentIdInGateway
                // because the loop does not break. The saved object itself is appended only when
                // the list holds no router at all.
                foreach (object obj in objRelation.Property)
                {
                    if (obj is FenroRen.ObjM.JsObj.JsRouter)
                    {
                        hasRouter = true;
                        FenroRen.ObjM.JsObj.JsRouter routerexx = obj as FenroRen.ObjM.JsObj.JsRouter;
                        routerexx.param = tempRouter.param;
                        routerexx.parentIdInGateway = tempRouter.parentIdInGateway;
                    }
                }
                if (!hasRouter)
                {
                    objRelation.Property.Add(tempRouter);
                }
            }
        }
    }
}
