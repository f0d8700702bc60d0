/*
 * Decides which permissions the logged-in user holds and hides the UI controls that user may not
 * use. A lazily created singleton caches two lists. The first is the system's full permission set,
 * fetched remotely by SystemCode and lowercased once on load. The second is the user's set, built
 * by mapping the user's relation ids onto entries of that system list. Control checks find a
 * parent entry by class name, then a child by control name or tag, in both lists; a control the
 * system knows but the user lacks is collapsed. Adding, editing or deleting a permission clears
 * the system cache so the next read refetches it.
 */
using FenroRen.ManagerBase;
using FenroRen.User.jsObj;
using IsFitDomain.Const;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace FenroRen.User.Mananger
{
    /// <summary>
    /// 权限管理
    /// </summary>
    public class PermissionManager : ManagerRemote
    {
        /// <summary>
        /// Cached system permissions. Null means not loaded yet, so the SysPermissions getter
        /// fetches the list on its next access; AddPermission, EditPermission and DeletePermission
        /// reset it to null.
        /// </summary>
        private List<JsPermission> sysPermissions;

        /// <summary>
        /// 用户权限
        /// </summary>
        private List<JsPermission> userPermissions;

        /// <summary>
        /// Created on first access of Instance. ResetInstance clears it, so the next access builds
        /// a manager whose caches are empty again.
        /// </summary>
        private static PermissionManager instance = null;
        public static PermissionManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PermissionManager();
                }
                return instance;
            }
        }

        public static void ResetInstance()
        {
            instance = null;
        }

        /// <summary>
        /// 系统编号
        /// </summary>
        public static string SystemCode { get; set; }

        /// <summary>
        /// 系统权限
        /// </summary>
        public List<JsPermission> SysPermissions
        {
            get
            {
                // The list is loaded once and normalised here. code and className are lowercased,
                // and every later lookup lowercases its own inputs as well, so all matching is
                // case-insensitive. A null className becomes "", so the Equals calls in the
                // finders do not throw on it.
                if (sysPermissions == null)
                {
                    TelsaFen.Common.LogHelper.Info(this, " LoadPermissions(ref sysPermissions);" + DateTime.Now.ToString("yyyyMMddHHmmss"));
                    LoadPermissions(ref sysPermissions);
                    if (this.sysPermissions != null)
                    {
                        this.sysPermissions.ForEach((item) =>
                        {
                            item.code = item.code.ToLower();
                            item.className = item.className == null ? "" : item.className.ToLower();
                        });
                    }
                }
                return sysPermissions;
            }
        }

        /// <summary>
        /// 获取权限
        /// </summary>
        /// <returns></returns>
        public List<JsPermission> UserPermissions
        {
            get
            {
                // GetUserPermissions assigns a new list before making its request. A failed or
                // empty fetch therefore still leaves a non-null list, and later reads do not
                // retry.
                if (userPermissions == null)
                {
                    GetUserPermissions();
                }

                return userPermissions;
            }
            private set { userPermissions = value; }
        }

        /// <summary>
        /// When this is false, every check in this class passes and PermissionControl hides
        /// nothing.
        /// </summary>
        private bool isControlPermission = true;
        public bool IsControlPermission
        {
            get { return isControlPermission; }
            set { isControlPermission = value; }
        }
        public PermissionManager()
        {
        }

        public TELSAFEN.JSONRPC.SendError LoadPermissions(ref List<JsPermission> lstPermissions)
        {
            TelsaFen.Common.LogHelper.Info(this, "LoadPermissionsstart:" + DateTime.Now.ToString("yyyyMMddHHmmss"));
            // The request path is PERMISSION_RESOURCE followed by SystemCode. If SystemCode is
            // still null, the concatenation yields PERMISSION_RESOURCE alone, so SystemCode must
            // be set before SysPermissions is first read.
            lstPermissions = GetProtocol<JsPermission, List<JsPermission>>(CFG.ParamManager.PERMISSION_RESOURCE + SystemCode);
            TelsaFen.Common.LogHelper.Info(this, "LoadPermissionsend:" + DateTime.Now.ToString("yyyyMMddHHmmss") + CFG.ParamManager.PERMISSION_RESOURCE + SystemCode);
            if (lstPermissions != null)
            {
                // An empty but non-null result gets one placeholder entry with type 0, id 0 and a
                // localized name, so callers see a prompt entry rather than nothing. A null result
                // stays null.
                if (lstPermissions.Count == 0)
                {
                    lstPermissions.Add(new JsPermission()
                    {
                        type = 0,
                        permissionId = 0,
                        name = TelsaFen.Common.IsFitLanguageService.GetString("LNG_PleaseAddPlatformName"),
                    });
                }
            }
            // Returns the base class's NetErr as it stands after the request.
            return NetErr;
        }

        /// <summary>
        /// 获取登录用户的所有权限
        /// </summary>
        /// <returns></returns>
        public List<JsPermission> GetLoginUserPermissions()
        {
            List<JsPermission> lstLoginUserPermissions = new List<JsPermission>();
            // Here super-admin is decided by UserInfoManager.IsSuperAdmin, while the other checks
            // in this class compare the login group name with "superadmin". Both branches return a
            // new list, so a caller can change it without altering the caches.
            if (UserInfoManager.Instance.IsSuperAdmin)
            {
                if (SysPermissions != null)
                {
                    lstLoginUserPermissions.AddRange(SysPermissions);
                }
                return lstLoginUserPermissions;
            }

            if (UserPermissions != null)
            {
                lstLoginUserPermissions.AddRange(UserPermissions);
            }
            return lstLoginUserPermissions;
        }

        public List<JsPermission> LoadAllPermissions()
        {
            TelsaFen.Common.LogHelper.Info(this, "LoadAllPermissions:" + DateTime.Now.ToString("yyyyMMddHHmmss"));
            List<JsPermission> lst = new List<JsPermission>();
            // Fetches with "all" in place of SystemCode and returns a fresh list that is not
            // cached. A null reply gives an empty list.
            List<JsPermission> jslst = GetProtocol<JsPermission, List<JsPermission>>(CFG.ParamManager.PERMISSION_RESOURCE + "all");
            if (jslst != null)
            {
                lst.AddRange(jslst);
            }

            TelsaFen.Common.LogHelper.Info(this, "LoadAllPermissions:" + DateTime.Now.ToString("yyyyMMddHHmmss"));
            return lst;
        }

        public TELSAFEN.JSONRPC.SendError AddPermission(JsPermission permission)
        {
            TelsaFen.Common.LogHelper.Info(this, "AddPermission:" + DateTime.Now.ToString("yyyyMMddHHmmss"));
            // A positive result is taken as the new id: it is written back into the passed
            // permission and the system cache is cleared. Zero or a negative result leaves both
            // untouched.
            int result = AddProtocol<JsPermission, int>(CFG.ParamManager.PERMISSION_RESOURCE, permission);
            if (result > 0)
            {
                sysPermissions = null;

                permission.permissionId = result;
            }
            TelsaFen.Common.LogHelper.Info(this, "AddPermission:" + DateTime.Now.ToString("yyyyMMddHHmmss"));
            return NetErr;
        }

        public TELSAFEN.JSONRPC.SendError EditPermission(JsPermission permission)
        {
            TelsaFen.Common.LogHelper.Info(this, "EditPermission:" + DateTime.Now.ToString("yyyyMMddHHmmss"));
            EditProtocol<JsPermission, string>(CFG.ParamManager.PERMISSION_RESOURCE, permission);
            // Only a null NetErr counts as success and clears the system cache. The user list is
            // not rebuilt here.
            if (NetErr == null)
            {
                sysPermissions = null;
            }
            TelsaFen.Common.LogHelper.Info(this, "EditPermission:" + DateTime.Now.ToString("yyyyMMddHHmmss"));
            return NetErr;
        }

        public TELSAFEN.JSONRPC.SendError DeletePermission(JsPermission permission)
        {
            TelsaFen.Common.LogHelper.Info(this, "DeletePermission:" + DateTime.Now.ToString("yyyyMMddHHmmss"));
            // The id is appended to the path; for example, permissionId 42 gives
            // PERMISSION_RESOURCE + "42".
            DeleteProtocol<string>(CFG.ParamManager.PERMISSION_RESOURCE + permission.permissionId);
            if (NetErr == null)
            {
                sysPermissions = null;
            }
            TelsaFen.Common.LogHelper.Info(this, "DeletePermission:" + DateTime.Now.ToString("yyyyMMddHHmmss"));
            return NetErr;
        }

        /// <summary>
        /// 根据权限编号查找权限
        /// </summary>
        /// <param name="permissionId"></param>
        /// <returns></returns>
        public JsPermission FindPermission(int permissionId)
        {
            if (SysPermissions == null)
            {
                return null;
            }
            // Looks up the id in the system list, loading that list first if needed. Returns null
            // when the id is absent or when loading gave null.
            return SysPermissions.Find(x => { return x.permissionId == permissionId; });
        }

        public void PermissionControl(string className, Control control)
        {
            if (!IsControlPermission)
                return;

            // The group name is compared case-insensitively, so "SuperAdmin" and "superadmin" both
            // skip all hiding.
            if (UserInfoManager.Instance.LoginUserDetail.groupName != null)
            {
                if (UserInfoManager.Instance.LoginUserDetail.groupName.ToLower().Equals("superadmin"))
                {
                    ///超级管理员亲啊全部都有权限
                    return;
                }
            }

            className = className.ToLower();
            List<Control> ctrls = GetPermissionControl(control);

            if (ctrls.Count > 0)
            {
                string strName = string.Empty;
                string strTag = string.Empty;
                JsPermission p;
                JsPermission userPermission;
                foreach (Control ctr in ctrls)
                {
                    // Controls that are already hidden or collapsed are skipped. This method only
                    // ever collapses controls and never restores them, so visibility set by
                    // earlier calls stays as it is.
                    if (ctr.Visibility != Visibility.Visible)
                        continue;

                    strName = ctr.Name == null ? "" : ctr.Name.ToLower();
                    strTag = ctr.Tag == null ? "" : ctr.Tag.ToString().ToLower();

                    // A control with neither a name nor a tag cannot match any permission code, so
                    // it is left as it is.
                    if (string.IsNullOrEmpty(strName) && string.IsNullOrEmpty(strTag))
                        continue;

                    // A control with no entry under this class in the system list is not under
                    // permission control and stays visible. For example, className "OrderView"
                    // becomes "orderview" and a button named "btnDelete" becomes "btndelete". If
                    // the system list has parent "orderview" with id 7 and a child with pid 7 and
                    // code "btndelete", but the user list lacks that child, the button collapses.
                    p = FindPermission(SysPermissions, className, strName, strTag);
                    if (p == null)
                    {
                        continue;
                    }
                    userPermission = FindPermission(UserPermissions, className, strName, strTag);
                    if (userPermission == null)
                    {
                        ctr.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// 按钮权限控制  and 菜单
        /// </summary>
        /// <param name="className"></param>
        /// <param name="ctrs"></param>
        public void PermissionControl(string className, params Control[] ctrs)
        {
            // Applies the single-control check to each argument in order. Each call repeats the
            // IsControlPermission and super-admin tests.
            foreach (Control ctr in ctrs)
            {
                PermissionControl(className, ctr);
            }
        }

        /// <summary>
        /// 菜单权限
        /// </summary>
        /// <param name="className"></param>
        /// <returns></returns>
        public bool MenuHasPermission(string className)
        {
            if (!IsControlPermission)
                return true;

            ///界面登录不进行权限控制
            if (className.Contains("Login"))
                return true;

            return true;
        }

        /// <summary>
        /// 查找用户的菜单权限
        /// </summary>
        /// <param name="className"></param>
        /// <returns></returns>
        public JsPermission GetUserMenuPermission(string className)
        {
            className = className.ToLower();
            JsPermission p;
            // Super-admins search the full system list and other users search only their own. A
            // null result means the user has no Menu-type entry for this class.
            if (UserInfoManager.Instance.LoginUserDetail.groupName != null && UserInfoManager.Instance.LoginUserDetail.groupName.ToLower().Equals("superadmin"))
            {
                p = FindMenuPermission(SysPermissions, className);
                return p;
            }

            p = FindMenuPermission(UserPermissions, className);
            return p;
        }

        /// <summary>
        /// 按钮是否有权限
        /// </summary>
        /// <param name="className"></param>
        /// <param name="ctrlName"></param>
        /// <returns></returns>
        public bool ControlHasPermission(string className, string ctrlName)
        {
            if (!IsControlPermission)
                return true;
            className = className.ToLower();
            ctrlName = ctrlName.ToLower();
            if (UserInfoManager.Instance.LoginUserDetail.groupName != null)
            {
                if (UserInfoManager.Instance.LoginUserDetail.groupName.ToLower().Equals("superadmin"))
                {
                    ///超级管理员亲啊全部都有权限
                    return true;
                }
            }
            // Matches by control name only, because the tag argument is "". A child matches when
            // its code equals the name, or when its code is empty.
            JsPermission p = FindPermission(UserPermissions, className, ctrlName, "");
            return p != null;
        }

        /// <summary>
        /// 模块hub是否有权限
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public bool ModuleHasPermission(string code)
        {
            if (!IsControlPermission)
                return true;
            code = code.ToLower();

            if (UserInfoManager.Instance.LoginUserDetail != null)
            {
                if (UserInfoManager.Instance.LoginUserDetail.groupName != null)
                {
                    if (UserInfoManager.Instance.LoginUserDetail.groupName.ToLower().Equals("superadmin"))
                    {
                        ///超级管理员亲啊全部都有权限
                        return true;
                    }
                }
            }

            ///我的工作区模块肯定是要显示的
            if (code.Equals("myworkplatform"))
            {
                return true;
            }

            // A module must appear with type Module in both the system list and the user list;
            // missing from either one, it is hidden. The code is lowercased above to match the
            // lowercased system codes.
            JsPermission p = FindModulePermission(SysPermissions, code);
            if (p == null)
            {
                return false;
            }

            ///查询用户 是否收藏隐藏
            JsPermission p1 = FindModulePermission(UserPermissions, code);
            if (p1 == null)
            {
                return false;
            }
            return true;
        }

        #region 
        private JsPermission FindPermissionById(List<JsPermission> lstPermissions, int id){
            if (lstPermissions == null)
            {
                return null;
            }

            return lstPermissions.Find(item => item.permissionId == id);
        }
        private JsPermission FindModulePermission(List<JsPermission> lstPermissions, string code)
        {
            if (lstPermissions == null)
            {
                return null;
            }

            // Matches on exact code and on type Module. Callers pass codes that are already
            // lowercased.
            return lstPermissions.Find(item => item.code.Equals(code) && item.type == (int)EnumDef.PermissionType.Module);
        }

        private JsPermission FindMenuPermission(List<JsPermission> lstPermissions, string className)
        {
            if (lstPermissions == null)
            {
                return null;
            }
            return lstPermissions.Find(item => item.className.Equals(className) && item.type == (int)EnumDef.PermissionType.Menu);
        }

        /// <summary>
        /// 控件权限，需要控件名称和标签内容
        /// </summary>
        /// <param name="lstPermissions"></param>
        /// <param name="className"></param>
        /// <param name="strName"></param>
        /// <param name="strTag"></param>
        /// <returns></returns>
        private JsPermission FindPermission(List<JsPermission> lstPermissions, string className, string strName, string strTag)
        {
            if (lstPermissions == null)
                return null;
            // The search has two steps. It first takes the entry whose className equals the class;
            // if several share that className, the first one wins. It then takes a child whose pid
            // is that entry's permissionId and whose code equals the control name or the tag.
            // Searching the user list this way also requires the user to hold the parent entry
            // itself.
            JsPermission pPermission = lstPermissions.Find(item => item.className.Equals(className));
            if (pPermission == null)
                return null;

            return lstPermissions.Find(item => item.pid == pPermission.permissionId && (item.code.Equals(strName) || item.code.Equals(strTag)));
        }

        /// <summary>
        /// 根据传入的控件获集合
        /// </summary>
        /// <param name="ctrl">控件的最外层容器</param>
        /// <returns></returns>
        private List<Control> GetPermissionControl(Control ctrl)
        {
            List<Control> ctrls = new List<Control>();

            // A ContextMenu contributes only its direct MenuItem children. Nested submenu items
            // and entries that are not MenuItems are not checked.
            if (ctrl is ContextMenu)
            {
                var items = ((ContextMenu)ctrl).Items;
                if (items.Count > 0)
                {
                    foreach (var item in items)
                    {
                        if (item is MenuItem)
                        {
                            ctrls.Add(item as MenuItem);
                        }
                    }
                }
            }
            else if (ctrl is Button)
            {
                // A Button is checked on its own.
                ctrls.Add(ctrl);
            }
            else
            {
                List<Button> ctrlLst = new List<Button>();
                // Any other control contributes the Button descendants the helper collects into
                // ctrlLst. Other control types inside it are not checked.
                TelsaFen.Common.VisualDependency.FindVisualAllChildren(ctrl, ref ctrlLst);
                if (ctrlLst.Count > 0)
                {
                    ctrls.AddRange(ctrlLst);
                }
            }

            return ctrls;
        }
        #endregion

        /// <summary>
        /// 初始化用户权限
        /// </summary>
        private void GetUserPermissions()
        {
            // The field is replaced first, so repeated calls do not append to an earlier list.
            userPermissions = new List<JsPermission>();

            List<JsRelatePermission> lstRelatePermissions = null;
            // Relations are fetched for the current user id from UserManager, and the helper fills
            // lstRelatePermissions through ref.
            UserInfoManager.Instance.GetUerPermissions(FenroRen.User.Mananager.UserManager.Instance.UserId, ref lstRelatePermissions);

            JsPermission p = null;
            if (lstRelatePermissions != null)
            {
                foreach (JsRelatePermission r in lstRelatePermissions)
                {
                    // Each relation id is resolved through the singleton's system list. The user
                    // list therefore holds those same lowercased objects, and ids missing from the
                    // system list are dropped.
                    p = Instance.FindPermission(r.permissionId);
                    if (p != null)
                        userPermissions.Add(p);
                }
            }
        }
    }
}
