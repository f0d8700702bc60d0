namespace IsFitDomain.Const
{
    /// <summary>
    /// Message constants; only Error holds values, and the other nested classes are empty.
    /// </summary>
    public class MsgConstDef
    {
        /// <summary>
        /// Error codes returned by the server and transport. The 10060/10061 values match Winsock
        /// connection timeout and refused-connection codes. The -32600..-32700 and -32000/-32001
        /// block follows the JSON-RPC reserved ranges. -32010 and the codes after it are
        /// application specific, with -32052..-32055 unassigned.
        /// </summary>
        public class Error
        {
            #region 错误码

            /// <summary>
            /// 连接时间超时（连接超时或连接停止响应）
            /// </summary>
            public const int ERROR_CONNECT_TIME_OUT = 10060;

            /// <summary>
            /// 无法连接到服务器（服务器不存在或没有启动）
            /// </summary>
            public const int ERROR_CANNOT_CONNECT_SERVER = 10061;

            /// <summary>
            /// 请求超时
            /// </summary>
            public const int ERROR_REQUEST_TIMEOUT = -1;

            /// <summary>
            /// 设备不存在
            /// </summary>
            public const int ERROR_NOT_DEVICE = -99;

            #region 用户相关错误码
            /// <summary>
            /// 用户不存在
            /// </summary>
            public const int ERROR_USER_NOT_EXISTS = -32010;

            /// <summary>
            /// 密码不正确
            /// </summary>
            public const int ERROR_PASSWORD_NOT_CORRECT = -32011;//Password

            /// <summary>
            /// 用户已经存在
            /// </summary>
            public const int ERROR_USER_ALREAD_EXISTS = -32012;

            /// <summary>
            /// 用户组不存在
            /// </summary>
            public const int ERROR_USER_GROUP_NOT_EXISTS = -32013;

            /// <summary>
            /// 用户组中有用户 
            /// </summary>
            public const int ERROR_USER_GROUP_NOT_EMPTY = -32014;

            /// <summary>
            /// 用户不属于指定的用户组
            /// </summary>
            public const int ERROR_USER_ISNOT_A_MEMBER_OF_GROUP = -32015;

            /// <summary>
            /// 管理员用户不能被删除
            /// </summary>
            public const int ERROR_ADMIN_CANNOT_BE_DELETED = -32016;
            #endregion

            /// <summary>
            /// 对象已经存在
            /// </summary>
            public const int ERROR_OBJ_ALREADY_EXISTS = -32017;

            /// <summary>
            /// 数据库存储异常
            /// </summary>
            public const int ERROR_DB_EXCEPTION = -32018;

            /// <summary>
            /// 对象不存在
            /// </summary>
            public const int ERROR_OBJ_NOT_EXISTS = -32019;

            /// <summary>
            /// 对象ID必须为0
            /// </summary>
            public const int ERROR_OBJ_ID_SHOULD_ZERO = -32020;

            /// <summary>
            /// 对象已经被创建
            /// </summary>
            public const int ERROR_OBJ_CREATED = -32021;

            /// <summary>
            /// 名称已经存在
            /// </summary>
            public const int ERROR_NAME_EXISTS = -32022;

            /// <summary>
            /// ID错误
            /// </summary>
            public const int ERROR_ID_EROR = -32023;

            /// <summary>
            /// 数据库操作必须参数为空
            /// </summary>
            public const int ERROR_DB_PARAM_ISEMPTY = -32024;

            /// <summary>
            /// 创建网关错误
            /// </summary>
            public const int ERROR_CREATE_GW = -32025;

            /// <summary>
            /// 需要提供正确的Token信息
            /// </summary>
            public const int ERROR_NEED_TOKEN = -32026;

            /// <summary>
            /// 参数错误，需要整数类型
            /// </summary>
            public const int ERROR_PARAM_SHOULD_BE_INTEGER = -32027;

            /// <summary>
            /// 网关响应错误
            /// </summary>
            public const int ERROR_GATEWAY_RETURN_ERROR = -32028;

            /// <summary>
            /// 服务器响应错误
            /// </summary>
            public const int SERVER_RETURN_ERROR = -32029;

            /// <summary>Encountered null error on the server</summary>
            public const int ERROR_CATCH_NULL_ERROR = -32030;

            /// <summary>
            /// 资源未找到
            /// </summary>
            public const int ERROR_RESOURCE_NOT_FOUND = -32031;

            /// <summary>
            /// 错误，参数不能为空
            /// </summary>
            public const int ERROR_PARAM_CANNOT_BE_EMPTY = -32032;
            /// <summary>
            /// 情景量无法找到
            /// </summary>
            public const int ERROR_METE_CANNOT_BE_FOUND = -32033;

            /// <summary>
            /// 情景量路由信息无法找到
            /// </summary>
            public const int ERROR_METE_ROUTE_INFO_CANNOT_BE_FOUND = -32034;

            /// <summary>
            /// 需要登录
            /// </summary>
            public const int ERROR_NEED_LOGIN = -32035;

            /// <summary>
            /// 对象还未条目，希望先配置对象再注册
            /// </summary>
            public const int ERROR_OBJ_NOT_CFG = -32036;

            /// <summary>
            /// 启动后没有获取不到信息
            /// </summary>
            public const int ERROR_CMS_NOT_ONLINE = -32037;

            /// <summary>
            /// 错误，对象类型
            /// </summary>
            public const int ERROR_OBJ_TYPE = -32038;

            /// <summary>
            /// 请求未完成
            /// </summary>
            public const int ERROR_CMD_NOT_FINISHED = -32039;

            /// <summary>
            /// 协议响应错误
            /// </summary>
            public const int ERROR_PROTOCOL_RESP = -32040;

            /// <summary>
            /// 命令不支持
            /// </summary>
            public const int ERROR_CMD_NOT_SUPPORT = -32041;

            /// <summary>
            /// 设备不在线
            /// </summary>
            public const int ERROR_GW_NOT_ONLINE = -32042;

            /// <summary>
            /// 服务器内部错误
            /// </summary>
            public const int ERROR_SERVER_EXCEPTION = -32043;

            /// <summary>
            /// 父节点不存在
            /// </summary>
            public const int ERROR_PARENT_NOT_EXIST = -32044;

            /// <summary>
            /// 模板参数不能为空
            /// </summary>
            public const int ERROR_TEMPLATE_PARAM_CANNOT_BE_EMPTY = -32045;

            /// <summary>
            /// 模板不存在，无法获取点表
            /// </summary>
            public const int ERROR_TEMPLATE_NOT_EXIST = -32046;

            /// <summary>
            /// GESDK：Can not scan child module of this type module
            /// </summary>
            public const int ERROR_CANNOT_SCAN_CHILD_MODULE = -32047;

            /// <summary>
            /// 错误，相关参数错误
            /// </summary>
            public const int ERROR_PARAM_WRONG = -32048;

            /// <summary>
            /// 原来老的ONVIF设备，需要忙碌状态才可以配置，或者使用的配置有问题
            /// </summary>
            public const int ERROR_ONVIFDEV_ISBUSY_OR_NOT_CFG = -32049;

            /// <summary>权限功能原始不存在</summary>
            public const int ERROR_PERMISSION_NOT_EXSIT = -32050;
            /// <summary>权限与用户组或用户已有关联</summary>
            public const int ERROR_PERMISSION_HAVE_RELATE = -32051;
            /// <summary>
            /// 任务已经存在
            /// </summary>
            public const int ERROR_Task_HAS_EXSIT = -32056;

            /// <summary>任务正在运行</summary>
            public const int ERROR_Task_IS_RUNNING = -32057;
            /// <summary>任务ID不存在</summary>
            public const int ERROR_Task_NOT_EXSIT = -32058;
            /// <summary>任务状态不支持</summary>
            public const int ERROR_Task_STATE_NOT_SUPPORT = -32059;
            /// <summary>任务不支持此操作</summary>
            public const int ERROR_Task_NOT_SUPPORT_OPERATE = -32060;
            //拷贝任务重启失败
            public const int ERROR_TASK_RESTART_FAILED = -32061; 
            #region 预定义错误码

            /// <summary>
            /// 通讯层无法解析(JSON syntax error)
            /// </summary>
            public const int ERROR_PARSE_CODE = -32700;
            /// <summary>
            /// 不正确的请求(JSON format error)
            /// </summary>
            public const int ERROR_INVALID_REQUEST_CODE = -32600;
            /// <summary>
            /// 被请求的方法不存在
            /// </summary>
            public const int ERROR_METHOD_NOT_FOUND_CODE = -32601;
            /// <summary>
            /// 无效的请求参数
            /// </summary>
            public const int ERROR_INVALID_PARAMS_CODE = -32602;
            /// <summary>
            /// 通讯层内部错误
            /// </summary>
            public const int ERROR_INTERNAL_ERROR_CODE = -32603;
            /// <summary>
            /// 服务器内部运行时的错误
            /// </summary>
            public const int ERROR_SERVER_INTERNAL_RUN_CODE = -32000;
            /// <summary>
            /// 请求参数为空
            /// </summary>
            public const int ERROR_PARAM_EMPTY_CODE = -32001;
            #endregion
            #endregion
        }

        public class Confirm
        {

        }

        public class Prompt
        {
        }

        public class Warn
        {
        }

        public class Help
        {
        }
    }
}
