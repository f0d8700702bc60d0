/*
 * Declares two string constants, each a system code.
 */
namespace FenroRen.User.Mananger
{
    /// <summary>
    /// 系统编号
    /// </summary>
    public class SystemCode
    {
        public const string BaseMonitoredSystem = "CS_Base_System";
		public const string PowerEnvironment = "CS_Power_Environment";
    }
}
