/*
 * Hosts a TabControl filled with setting pages taken from the add-in tree. InitCtrl builds
 * ISetting items at Path with this control as owner. It keeps them in SettingCollection and adds
 * one tab per setting, with HeaderTitle as the header and Control as the content. Dispose passes
 * disposal on to each collected setting, so it should run after InitCtrl has filled the
 * collection.
 */
using System.Collections.Generic;
using ICSharpCode.Core;
using System.Windows.Controls;


namespace SolteVan.Ctrl
{
    public class SettingCtrl : UserControl
    {
        /// <summary>
        /// Default add-in tree path that setting items are built from. It can be replaced through
        /// Path before InitCtrl runs.
        /// </summary>
        private string m_Path = "/Easy/Setting/Register";

        private IList<ISetting> m_ListNormarl = new List<ISetting>();

        /// <summary>
        /// 路径
        /// </summary>
        public string Path
        {
            get { return m_Path; }
            set { m_Path = value; }
        }

        /// <summary>
        /// 存储设定集合
        /// </summary>
        protected IList<ISetting> SettingCollection
        {
            get { return m_ListNormarl; }
            set { m_ListNormarl = value; }
        }

        /// <summary>
        /// 创建存放设定的tab
        /// </summary>
        protected TabControl tab = new TabControl();

        public SettingCtrl()
        {
            // The tab control becomes this control's content when the control is constructed,
            // before any settings exist.
            this.AddChild(tab);
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        public void InitCtrl()
        {
            // The list is rebuilt from the add-in tree on every call, with this control passed as
            // the owner.
            this.SettingCollection.Clear();
            //创建设定集合
            foreach (object obj in AddInTree.BuildItems<ISetting>(this.Path, this, false))
            {
                // Built items that are not ISetting are dropped.
                ISetting item = obj as ISetting;
                if (item != null)
                {
                    this.SettingCollection.Add(item);
                }
            }
            if (this.SettingCollection.Count > 0)
            {
                //通过集合创建将设定的直加到Tab
                foreach (ISetting setting in this.SettingCollection)
                {
                    // A new TabItem is made for each setting, using its header title and its user
                    // control.
                    TabItem item = new TabItem();
                    item.Header = setting.HeaderTitle;//设定头名称
                    item.Content = setting.Control;//将设定的用户控件添加到Tab中
                    tab.Items.Add(item);
                }
            }
        }
        public void Dispose()
        {
            // Disposes only the settings currently in the collection.
            foreach (ISetting setting in this.SettingCollection)
            {
                setting.Dispose();
            }
        }
    }
}
