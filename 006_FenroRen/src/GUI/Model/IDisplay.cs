namespace FenroRen.GUI.Model
{
    /// <summary>
    /// 交给显示者显示的数据；显示者按自己的类型取用
    /// </summary>
    public class DataObj
    {
    }

    /// <summary>
    /// 在 GUIManager 登记的显示者，开始、停止显示一份数据
    /// </summary>
    public interface IDisplay
    {
        void BeginDisplay(DataObj data);

        void StopDisplay(DataObj data);
    }
}
