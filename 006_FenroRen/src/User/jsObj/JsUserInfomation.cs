/*
 * Data contract for one user row, with property names that match the local query's columns. String
 * fields start empty and numeric fields start at zero, so an unfilled record never holds null
 * text.
 */
namespace FenroRen.User.jsObj
{
    /// <summary>
    /// 用户信息，列名与本地库查询结果一致
    /// </summary>
    public class JsUserInfomation
    {
        public string userId { get; set; } = string.Empty;

        public string userName { get; set; } = string.Empty;

        public string password { get; set; } = string.Empty;

        /// <summary>
        /// 密码有效期，yyyy-MM-dd HH:mm:ss，空为不限
        /// </summary>
        public string passwordExpiry { get; set; } = string.Empty;

        public string realName { get; set; } = string.Empty;

        public string email { get; set; } = string.Empty;

        public string phone { get; set; } = string.Empty;

        public string userData { get; set; } = string.Empty;

        /// <summary>
        /// Together with groupName and groupType, this describes the user's group in the same
        /// record, so no second lookup is needed.
        /// </summary>
        public int groupId { get; set; }

        public string groupName { get; set; } = string.Empty;

        /// <summary>
        /// 1 超级管理员，2 管理员，大于 2 为普通用户
        /// </summary>
        public int groupType { get; set; }

        public int companyId { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        public string operateUser { get; set; } = string.Empty;
    }
}
