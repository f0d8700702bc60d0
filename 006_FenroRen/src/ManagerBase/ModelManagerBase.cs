/*
 * Keeps every model object of one type both in memory and in one JSON file. InitDB must run first
 * to choose the file and load Items. Save and Delete then change Items and rewrite the whole file,
 * matching objects by Id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FenroRen.Template.Model;
using Newtonsoft.Json;

namespace FenroRen.ManagerBase
{
    /// <summary>
    /// 模型对象的本地存储：一个 JSON 文件保存全部对象，按 Id 新增、替换、删除
    /// </summary>
    public class ModelManagerBase<MODEL_OBJ> where MODEL_OBJ : class, IHasIdName, new()
    {
        private string filePath;

        public List<MODEL_OBJ> Items { get; private set; } = new List<MODEL_OBJ>();

        /// <summary>
        /// 从文件装载；path 为空时沿用上次的文件，第一次为程序目录下的"类型名.json"
        /// </summary>
        public void InitDB(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                filePath = path;
            }
            else if (filePath == null)
            {
                filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, typeof(MODEL_OBJ).Name + ".json");
            }
            // A missing file, or a file holding JSON null, gives an empty list.
            Items = File.Exists(filePath)
                ? JsonConvert.DeserializeObject<List<MODEL_OBJ>>(File.ReadAllText(filePath)) ?? new List<MODEL_OBJ>()
                : new List<MODEL_OBJ>();
        }

        /// <summary>
        /// 同 Id 的对象被替换，否则新增；bCheck 为 true 时，名称已被其他对象使用的不保存
        /// </summary>
        public void Save(MODEL_OBJ obj, bool bCheck)
        {
            if (Put(obj, bCheck))
            {
                Write();
            }
        }

        public void Save(List<MODEL_OBJ> lstObj, bool bCheck)
        {
            // The file is written once after all puts, even when the name check rejects every
            // object.
            foreach (MODEL_OBJ obj in lstObj)
            {
                Put(obj, bCheck);
            }
            Write();
        }

        public void Delete(MODEL_OBJ obj)
        {
            if (Items.RemoveAll(item => item.Id == obj.Id) > 0)
            {
                Write();
            }
        }

        private bool Put(MODEL_OBJ obj, bool bCheck)
        {
            // A name clash counts only objects with other Ids. For example, if Items holds {Id 1,
            // "A"} and bCheck is set, saving {Id 2, "A"} is dropped, while saving {Id 1, "A"}
            // replaces the stored object.
            if (bCheck && Items.Exists(item => item.Name == obj.Name && item.Id != obj.Id))
            {
                return false;
            }
            int index = Items.FindIndex(item => item.Id == obj.Id);
            if (index >= 0)
            {
                Items[index] = obj;
            }
            else
            {
                Items.Add(obj);
            }
            return true;
        }

        private void Write()
        {
            File.WriteAllText(filePath, JsonConvert.SerializeObject(Items));
        }
    }
}
