/*
 * Manages user and company records for the logged-in session. User reads and writes look up a SQL
 * template by key in SqlManager.Instance.SQLdefineCache, fill it with string.Format after doubling
 * single quotes, and run it through SqliteOper. Company operations go through the protocol helpers
 * inherited from ManagerRemote. One shared instance caches the logged-in user's record and
 * company, loads them lazily, and reloads them through OnUserLogin or ResetInstance; the admin
 * checks read that cached record. The SQL-backed write methods return null when they finish and a
 * SendError when they refuse the request or catch an exception.
 */
using TELSAFEN.JSONRPC;
using FenroRen.ManagerBase;
using FenroRen.User.jsObj;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TelsaFen.Common;
using System.Web;
using System.ServiceModel.Configuration;
using System.ServiceModel;
using GARNOVIA.Common;
using System;
using FenroRen.User.Mananager;
using IsFitDomain.Common;
using IsFitDomain.ConstDef;
using System.Collections.ObjectModel;
namespace FenroRen.User.Mananger
{
    /// <summary>
    /// 用户信息管理类
    /// </summary>
    public class UserInfoManager : ManagerRemote 
    {
        /// <summary>
        /// Static lock shared by every instance, so the lazy load in LoginUserDetail and the
        /// replacement in OnUserLogin cannot interleave, even across a ResetInstance.
        /// </summary>
        private static object objLock = new object();
        /// <summary>
         /// 超级管理员
         /// </summary>
        public const string SuperManagerName = "superadmin";
        /// <summary>
        /// 实例化对象
        /// </summary>
        private static UserInfoManager instance;
        /// <summary>
        /// 根据用户名查询得到的用户信息
        /// </summary>
        private JsUserInfomation currentUserInfo;
        /// <summary>
        /// 当前登录用户的用户对象
        /// </summary>
        private JsUserInfomation loginUserDetail;
        /// <summary>
        /// 当前登录用户所属的 公司对象
        /// </summary>
        private JsCompanyInfo loginUserCompany;

        /// <summary>
        /// 当前对象实列
        /// </summary>
        public static UserInfoManager Instance
        {
            get
            {
                // Creates the instance on first access; ResetInstance relies on this to build a
                // fresh object after clearing the field.
                if (instance == null)
                {
                    instance = new UserInfoManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// 重置自身
        /// </summary>
        public static void ResetInstance()
        {
            // Dropping the instance discards every cached field (current user, login user,
            // company), so none of them survive the reset.
            instance = null;
            // Reading Instance here creates the new object, which then immediately loads the login
            // record for the id UserManager currently holds.
            Instance.OnUserLogin(UserManager.Instance.UserId);
        }
        /// <summary>
        /// 根据用户名查询得到的用户信息
        /// </summary>
        public JsUserInfomation CurrentUserInfo
        {
            get { return currentUserInfo; }
            set
            {
                currentUserInfo = value;
                // Raises a change notification under the property's name so bound views refresh
                // after a query result is assigned.
                Notify("CurrentUserInfo");
            }
        }
        /// <summary>
        /// 当前登录用户的信息
        /// </summary>
        public JsUserInfomation LoginUserDetail
        {
            get
            {
                // The null check and the load run under the same lock as OnUserLogin, so two first
                // readers do not both query the database.
                lock (objLock)
                {
                    if (loginUserDetail == null)
                    {
                        // If the query finds no row, the field stays null and the next read
                        // queries again.
                        loginUserDetail = QueryUserInfo(UserManager.Instance.UserId);
                    }
                }
                return loginUserDetail;
            }
        }
        /// <summary>
        /// 获取当前登录用户是否是超级管理员
        /// </summary>
        public bool IsSuperAdmin
        {
            get
            {
                // A user with groupId 0 or less is never treated as super admin, whatever its name
                // or type.
                if (LoginUserDetail != null && LoginUserDetail.groupId > 0)
                {
                    // Either test is enough: groupName "SuperAdmin" matches "superadmin" because
                    // the comparison ignores case, and groupType SuperAdmin matches under any
                    // group name.
                    return LoginUserDetail.groupName.Equals(SuperManagerName, StringComparison.OrdinalIgnoreCase) || LoginUserDetail.groupType == GroupType.SuperAdmin;
                }
                else
                {
                    return false;
                }

            }

        }
        /// <summary>
        /// 获取当前登录用户是否是管理员
        /// </summary>
        public bool IsAdmin
        {
            get
            {
                // Super admins count as admins; otherwise only an exact GroupType.Admin qualifies,
                // so a null login record gives false.
                return IsSuperAdmin || (LoginUserDetail != null && LoginUserDetail.groupType == GroupType.Admin);

            }

        }
        /// <summary>
        /// 当前登录用户所属的 公司对象
        /// </summary>
        public JsCompanyInfo LoginUserCompany
        {
            get
            {
                // Loaded only once a login record exists; because GetCompany below returns null,
                // the field stays null and each read calls it again.
                if (loginUserCompany == null && LoginUserDetail != null)
                {
                    loginUserCompany = GetCompany(LoginUserDetail.companyId);
                }
                return loginUserCompany;
            }
            set
            {
                // Lets callers supply the company directly, bypassing the lazy load.
                loginUserCompany = value;
            }
        }
        /// <summary>
        /// 登录后初始化用户登录状态
        /// </summary>
        /// <param name="userId"></param>
        public void OnUserLogin(string userId)
        {
            // Replaces the cached login record under the shared lock; the cached company is left
            // as it was.
            lock (objLock)
            {
                loginUserDetail = QueryUserInfo(userId);
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlEscape(string value)
        {
            // Doubles each single quote so a value stays inside a quoted SQL literal, e.g. O'Brien
            // becomes O''Brien; null passes through and string.Format writes it as empty text.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 根据用户ID 查询用户详细信息
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public JsUserInfomation QueryUserInfo(string userId)
        {
            JsUserInfomation info = null;

            string sql = "select 1 ret";
            // TryGetValue always overwrites sql, with null when the key is absent, so the initial
            // text never reaches the query.
            SqlManager.Instance.SQLdefineCache.TryGetValue("GetUserByIdorName", out sql);
            if (!string.IsNullOrEmpty(sql))
            {
                // The template's {0} receives the escaped id; the same template is used by
                // QueryUsers for ids or names.
                sql = string.Format(sql, SqlEscape(userId));
            }
            List<JsUserInfomation> lst = SqliteOper.Instance.GetLstFromDB<JsUserInfomation>(sql);
            // Returns only the first row when several match, and null when none do.
            if (lst.Count > 0)
            {
                info = lst.FirstOrDefault();
            }
            return info;
        }

        /// <summary>
        /// 根据用户ID或者名称 查询用户信息
        /// </summary>
        /// <param name="userIdorName">用户ID或名称</param>
        /// <returns></returns>
        public List<JsUserInfomation> QueryUsers(string userIdorName)
        {
            List<JsUserInfomation> lst = null;
            string sql = "select 1 ret";
            // Same GetUserByIdorName template as QueryUserInfo, so an id or a name can match.
            SqlManager.Instance.SQLdefineCache.TryGetValue("GetUserByIdorName", out sql);
            if (!string.IsNullOrEmpty(sql))
            {
                sql = string.Format(sql, SqlEscape(userIdorName));
            }
            List<JsUserInfomation> lst2 = SqliteOper.Instance.GetLstFromDB<JsUserInfomation>(sql);
            // Returns null rather than an empty list when nothing matches, so callers must check
            // for null as IsUserNameExist does.
            if (lst2.Count > 0)
            {
                lst = lst2;
            } 
            return lst;
        }
        /// <summary>
        /// 根据条件 查询用户列表
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns></returns>
        public ObservableCollection<JsUserInfomation> QueryUsers(JsUserInfomation condition)
        { 
            // Always returns a collection, empty when nothing matches, so a bound list can be
            // filled without null checks.
            ObservableCollection<JsUserInfomation> lst = new ObservableCollection<JsUserInfomation>();
            string sql = "select 1 ret";
            SqlManager.Instance.SQLdefineCache.TryGetValue("GetUserByQuery", out sql);
            if (!string.IsNullOrEmpty(sql))
            {
                // Placeholders {0}..{4} take userName, realName, phone, groupId and companyId in
                // that order; the two numeric ids are written without quoting or escaping.
                sql = string.Format(sql, SqlEscape(condition.userName), SqlEscape(condition.realName), SqlEscape(condition.phone), condition.groupId, condition.companyId);
            }
            List<JsUserInfomation> lst2 = SqliteOper.Instance.GetLstFromDB<JsUserInfomation>(sql);
            if (lst2.Count > 0)
            {
                // Copies the rows into the ObservableCollection so views bound to it see the
                // additions.
                CommonFunction.AddRange(lst, lst2);
            } 
            return lst;
        }

        /// <summary>
        /// 添加用户
        /// </summary>
        /// <param name="userInfo">用户对象</param>
        /// <returns></returns>
        public SendError AddUser(FenroRen.User.jsObj.JsUserInfomation userInfo)
        {
            try
            {
                // Replaces the plain password on the caller's object with its MD5 form, using the
                // bytes of Encoding.Default; the caller sees the hashed value afterwards.
                userInfo.password = MD5Common.GetMd5(Encoding.Default.GetBytes(userInfo.password));

                string userId = userInfo.userId;
                string userName = userInfo.userName;
                // The operator id passed to the template is fixed at 0.
                int operatorid = 0;
                string EmailAddr = userInfo.email;//邮箱
                string Password = userInfo.password;
                string PwdExpireTime = userInfo.passwordExpiry;
                string PhoneNo = userInfo.phone;
                string RealName = userInfo.realName;
                int UserType = userInfo.groupType;
                string UserData = userInfo.userData;
                int UserGroupId = userInfo.groupId;
                // The operator name comes from the cached login record, so it is loaded at this
                // point if it is not already.
                string OperatorName = LoginUserDetail.operateUser;
                long result = 0;

                string sql = string.Empty;
                // If createUser is absent no insert runs and the method still returns null.
                SqlManager.Instance.SQLdefineCache.TryGetValue("createUser", out sql);
               
                if(!string.IsNullOrEmpty( sql))
                {
                    // Argument order must match the createUser template: {0} name, {1} operator
                    // id, {2} email, {3} hashed password, {4} expiry, {5} phone, {6} real name,
                    // {7} group type, {8} user data, {9} group id, {10} operator name.
                    sql = string.Format(sql, SqlEscape(userName), operatorid, SqlEscape(EmailAddr), SqlEscape(Password), SqlEscape(PwdExpireTime), SqlEscape(PhoneNo), SqlEscape(RealName), UserType, SqlEscape(UserData), UserGroupId, SqlEscape(OperatorName));
                    result = FenroRen.ManagerBase.SqliteOper.Instance.Fun().RunCmd(sql);
                    // A nonzero value returned by RunCmd is written back to userInfo.userId as
                    // text, e.g. 42 becomes "42".
                    if (result != 0)
                    {
                        userInfo.userId = result.ToString();
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                // The error is stored in the inherited NetErr as well as returned, so later reads
                // of NetErr see this failure.
                NetErr = new SendError(ex);
                return NetErr;
            }
        }

        /// <summary>
        /// 展示权限页面的时候 添加和修改权限时更新用户和设备关系。
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public SendError AddUserSaveUserDevRela(string groupId, string userId)
        {
            try
            {
                // Both ids must be non-empty; otherwise nothing runs and null is returned.
                if (!string.IsNullOrEmpty(groupId) && !string.IsNullOrEmpty(userId))
                {
                    string sql = string.Empty;
                    string sqlStr = string.Empty;
                    SqlManager.Instance.SQLdefineCache.TryGetValue("AddUserSaveUserDevRela", out sqlStr);

                    sql = sqlStr;
                    long result = 0;
                    if(!string.IsNullOrEmpty( sqlStr))
                    {
                        // Template {0} is the group id and {1} the user id.
                        sql = string.Format(sqlStr, SqlEscape(groupId), SqlEscape(userId));
                        result = FenroRen.ManagerBase.SqliteOper.Instance.Fun().RunCmd(sql);
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                NetErr = new SendError(ex);
                return NetErr;
            }
        }

        /// <summary>
        /// 编辑用户
        /// </summary>
        /// <param name="userInfo">用户对象</param>
        /// <returns></returns>
        public SendError EditUser(FenroRen.User.jsObj.JsUserInfomation userInfo)
        {
            try
            {
                // Hashes the caller's password in place as AddUser does, although updateUser takes
                // no password argument.
                userInfo.password = MD5Common.GetMd5(Encoding.Default.GetBytes(userInfo.password));

                string userId = userInfo.userId;
                string userName = userInfo.userName;
                int operatorid = 0;
                string EmailAddr = userInfo.email;//邮箱
                string Password = userInfo.password;
                string PwdExpireTime = userInfo.passwordExpiry;
                string PhoneNo = userInfo.phone;
                string RealName = userInfo.realName;
                int UserType = userInfo.groupType;
                string UserData = userInfo.userData;
                int UserGroupId = userInfo.groupId;
                string OperatorName = LoginUserDetail.operateUser;
                long result = 0;

                string sql = string.Empty;
                SqlManager.Instance.SQLdefineCache.TryGetValue("updateUser", out sql);

                if (!string.IsNullOrEmpty(sql))
                {
                    // updateUser placeholders: {0} user id, {1} name, {2} operator id, {3} email,
                    // {4} phone, {5} real name, {6} group type, {7} user data, {8} group id, {9}
                    // operator name.
                    sql = string.Format(sql, SqlEscape(userId), SqlEscape(userName), operatorid, SqlEscape(EmailAddr), SqlEscape(PhoneNo), SqlEscape(RealName), UserType, SqlEscape(UserData), UserGroupId, SqlEscape(OperatorName));
                    result = FenroRen.ManagerBase.SqliteOper.Instance.Fun().RunCmd(sql);
                    // Any nonzero RunCmd result overwrites userInfo.userId with that number as
                    // text.
                    if (result != 0)
                    {
                        userInfo.userId = result.ToString();
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                NetErr = new SendError(ex);
                return NetErr;
            }
        }
        /// <summary>
        /// 删除用户
        /// </summary>
        /// <param name="userInfo">用户对象</param>
        /// <returns></returns>
        public SendError DeleteUser(FenroRen.User.jsObj.JsUserInfomation userInfo)
        {
            string loginName = UserManager.Instance.UserName;
            try
            {
                string userId = userInfo.userId;
                string delUserName = userInfo.userName;
                string  loginPrivilery = LoginUserDetail.userName;
                // The account named exactly "admin" is refused with a localized message; the
                // comparison is case-sensitive, so "Admin" is not caught here.
                if (delUserName == "admin")
                {
                    NetErr = new SendError();
                    NetErr.SetErrorInfo(IsFitLanguageService.GetString("LNG_ADMIN_DONT_DELETE"));
                    return NetErr;
                }

                // A group type above GroupType.Admin marks an ordinary user, who may not delete; a
                // null login record skips this check.
                if (LoginUserDetail != null && LoginUserDetail.groupType > GroupType.Admin)
                {
                    NetErr = new SendError();
                    NetErr.SetErrorInfo("普通用户，无删除权限！");
                    return NetErr;
                }
                long result = 0;
                string sql = string.Empty;
                // Three templates run in order, S1, S2 and S3, each with the escaped user id as
                // {0}; a missing template is skipped and the rest still run.
                SqlManager.Instance.SQLdefineCache.TryGetValue("deleteUserS1", out sql);
                if (!string.IsNullOrEmpty(sql))
                {
                    sql = string.Format(sql, SqlEscape(userId));
                    result = FenroRen.ManagerBase.SqliteOper.Instance.Fun().RunCmd(sql);

                }
                SqlManager.Instance.SQLdefineCache.TryGetValue("deleteUserS2", out sql);
                if (!string.IsNullOrEmpty(sql))
                {
                    sql = string.Format(sql, SqlEscape(userId));
                    result = FenroRen.ManagerBase.SqliteOper.Instance.Fun().RunCmd(sql);
                }
                SqlManager.Instance.SQLdefineCache.TryGetValue("deleteUserS3", out sql);
                if (!string.IsNullOrEmpty(sql))
                {
                    sql = string.Format(sql, SqlEscape(userId));
                    result = FenroRen.ManagerBase.SqliteOper.Instance.Fun().RunCmd(sql);
                }
                // Returns null even when no template was found and nothing was deleted.
                return null;
            }
            catch (Exception ex)
            {
                NetErr = new SendError(ex);
                return NetErr;
            }
        }
        /// <summary>
        /// 更新用户密码
        /// </summary>
        /// <param name="userName">用户名</param>
        /// <param name="newPassword">新密码</param>
        /// <returns></returns>
        public SendError UpdatePassword(string userName, string newPassword)
        {
            try
            {
                string userName2update = userName;
                string loginUserName = LoginUserDetail.userName;
                // Ordinary users may only change the password of the account they are logged in
                // as; admins and a null login record pass through.
                if (LoginUserDetail != null && LoginUserDetail.groupType > GroupType.Admin)
                {
                    if (userName == LoginUserDetail.userName)
                    {
                    }
                    else {
                        NetErr = new SendError();
                        NetErr.SetErrorInfo("普通用户，只能重置自己的密码！");
                        return NetErr;
                    }

                    
                }

                // Hashes the new password before it is placed in the SQL.
                newPassword = MD5Common.GetMd5(newPassword);
                string Password = newPassword;

                long result = 0;
                string sql = string.Empty;
                SqlManager.Instance.SQLdefineCache.TryGetValue("updateUserPwd", out sql);

                if (!string.IsNullOrEmpty(sql))
                {
                    // updatePwd placeholders: {0} hashed password, {1} the target user name.
                    sql = string.Format(sql, SqlEscape(Password), SqlEscape(userName));
                    result = FenroRen.ManagerBase.SqliteOper.Instance.Fun().RunCmd(sql);
                }
                return null;
            }
            catch (Exception ex)
            {
                NetErr = new SendError(ex);
                return NetErr;
            }
        }

        /// <summary>
        /// 保存用户浏览权限
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="lstMonitoredIds">浏览权限集合</param>
        /// <returns></returns>
        public SendError SaveUserRelateMonitored(int userId, List<int> lstMonitoredIds)
        {
            return NetErr;
        }
        /// <summary>
        /// 保存用户权限
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="lstPermissionIds">权限集合</param>
        /// <returns></returns>
        public SendError SaveUserPermission(int userId, List<int> lstPermissionIds)
        {
            return NetErr;
        }

        /// <summary>
        /// 获取用户权限
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="lstPermissions">权限集合</param>
        /// <returns></returns>
        public SendError GetUerPermissions(string userId, ref List<JsRelatePermission> lstPermissions)
        {
            // Requests User/Permissions/{userId}?SystemCode=… and writes the response into the ref
            // list; the returned value is whatever NetErr holds after the call.
            lstPermissions = GetProtocol<JsRelatePermission, List<JsRelatePermission>>("User/Permissions/" + userId + "?SystemCode=" + PermissionManager.SystemCode);
            return NetErr;
        }

        /// <summary>
        /// 检查用户名是否已经存在
        /// </summary>
        /// <param name="userInfo">用户对象</param>
        /// <returns></returns>
        public bool IsUserNameExist(FenroRen.User.jsObj.JsUserInfomation userInfo)
        {
            // Looks up by name through the id-or-name template, so the result can include rows
            // matched on id as well.
            List<JsUserInfomation> userlist = QueryUsers(userInfo.userName);
            if (userlist != null && userlist.Count > 0)
            {
                // A name counts as taken only when another row has the identical name and a
                // different id; e.g. editing user 5 named "li" against a row (5, "li") gives
                // false, while a row (7, "li") gives true.
                foreach (var user in userlist)
                {
                    //编辑的时候先排除自己
                    if (user.userName == userInfo.userName && user.userId != userInfo.userId)
                    {
                        return true;
                    }
                }
            }
            return false;
        }



        #region 公司管理

        /// <summary>
        /// 查询公司列表
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns></returns>
        public RequestResult QueryCompanies(JsCompanyCondition condition)
        {
            // Packs the page result and the current NetErr together so the caller gets both from a
            // single call.
            return new RequestResult { Result = GetProtocol<JsCompanyCondition, PageQueryResult<JsCompanyInfo>>("v1.1/companies", condition), Error = NetErr };
        }

        /// <summary>
        /// 获取公司信息
        /// </summary>
        /// <param name="companyId"></param>
        /// <returns></returns>
        public JsCompanyInfo GetCompany(int companyId)
        { 
            // The condition is built but not sent anywhere, and null is returned for every id.
            JsCompanyCondition condition = new JsCompanyCondition{ CompanyId = companyId };

            return null;
        }

        /// <summary>
        /// 添加公司信息
        /// </summary>
        /// <param name="company">公司对象</param>
        /// <returns></returns>
        public SendError AddCompany(JsCompanyInfo company)
        {
            company.password = MD5Common.GetMd5(Encoding.Default.GetBytes(company.password));
            // The company password is hashed in place before posting, and the logged-in user name
            // goes in the query string.
            int result = AddProtocol<JsCompanyInfo, int>("v1.1/companies/insert?UserName=" + UserManager.Instance.UserName, company);
            // Only a positive response is taken as the new company id; zero or less leaves
            // company.id unchanged.
            if (result>0)
            {
                company.id = result;
            }
            return NetErr;
        }

        /// <summary>
        /// 编辑公司信息
        /// </summary>
        /// <param name="company">公司对象</param>
        /// <returns></returns>
        public SendError EditCompany(JsCompanyInfo company)
        {
             // The response text is discarded; success or failure is read from NetErr.
             EditProtocol<JsCompanyInfo, string>("v1.1/companies/update?UserName=" + UserManager.Instance.UserName, company);
            return NetErr;
        }

        /// <summary>
        /// 删除公司信息
        /// </summary>
        /// <param name="companyId">公司ID</param>
        /// <returns></returns>
        public SendError DeleteCompany(int companyId)
        {
             // The company id goes in the path and the logged-in user name in the query; the
             // outcome is reported only through NetErr.
             DeleteProtocol<string>("v1.1/companies/delete/" + companyId + "?UserName=" + UserManager.Instance.UserName);
            return NetErr;
        }

        #endregion

        #region 离线地图服务器管理
        /// <summary>
        /// 获取离线服务器地址
        /// </summary>
        /// <returns></returns>
        public string GetOfflineMapAddr()
        { 
            string offlineMapUrl = string.Empty;
            if (string.IsNullOrEmpty(LoginUserCompany.offlineMapAddr))
            {
                offlineMapUrl = string.Format("http://{0}:{1}", UserManager.Instance.SERVER_IP, UserManager.Instance.SERVER_PORT);
            }
            else
            {
                offlineMapUrl = LoginUserCompany.offlineMapAddr.Trim('/').Trim('\\');
            }
            return offlineMapUrl;
        }

        #endregion

    }

}
