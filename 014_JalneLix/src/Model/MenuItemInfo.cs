namespace JalneLix.Model
{
    /// <summary>
    /// 权限编码的可选项：Id 为编码，Lable 为显示文字
    /// </summary>
    public class MenuItemInfo
    {
        public string Id { get; set; }

        public string Lable { get; set; }
    }
}
