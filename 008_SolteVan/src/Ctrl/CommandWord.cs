/*
 * Describes one speech command entry, mapped to an IsFitSpeechCommand/CommandWord XML node,
 * holding its text, an action, the target class and UI, nested child commands and an executor that
 * JSON serialization skips. Id and ActionName are derived from other properties instead of only
 * stored. Only IsCommand raises PropertyChanged, so bindings see no change to the other
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Text;
using FenroRen;
using IsFitDomain;
using TelsaFen.Common;
using System.Windows;
using System.ComponentModel;

namespace SolteVan.Ctrl
{
    [XmlNode("IsFitSpeechCommand", "CommandWord")]
    public class CommandWord : INotifyPropertyChanged
    {
        string id = string.Empty;
        private bool isCommand;

        [XmlAttribute]
        public bool IsCommand
        {
            get { return isCommand; }
            set { isCommand = value; OnPropertyChanged("IsCommand"); }
        }
        [XmlAttribute]
        public string CommandText { get; set; }
        [XmlAttribute]
        public string AttachedText { get; set; }

        /// <summary>
        /// Converts through the enum's numeric string, so any integer parses, including one with no
        /// named member.
        /// </summary>
        public int Action { get { return (int)CommandAction; } set { CommandAction = (CommandAction)Enum.Parse(typeof(CommandAction), value.ToString()); } }
        [XmlAttribute]
        public string Id
        { 
            get
            {
                // A non-empty ClassFullName overrides the stored id: a hash of 123 with action
                // value 2 gives "123_2".
                if (!string.IsNullOrEmpty(ClassFullName))
                    return ClassFullName.GetHashCode().ToString() + "_" + ((int)CommandAction).ToString();
                else
                    return id;
            }
            set
            {
                id = value;
            }
        }
        public CommandAction CommandAction { get; set; }
        public string ControlUI { get; set; }
        public string ClassFullName { get; set; }
        public List<CommandWord> Children { get; set; }

        private string actionName;
        public string ActionName 
        {
            get
            {
                // Resolved lazily and cached; without an EnumDisplayNameAttribute it stays null
                // and the lookup repeats on every read.
                if (string.IsNullOrEmpty(actionName))
                {
                    object[] infos = CommandAction.GetType().GetField(CommandAction.ToString()).GetCustomAttributes(typeof(EnumDisplayNameAttribute), false);
                    if (infos.Length > 0)
                        actionName = IsFitLanguageService.GetString(((EnumDisplayNameAttribute)infos[0]).DisplayName);
                }
                return actionName;
            }
            set
            {
                actionName = value;
            }
        }
        public DateTime ActionTime { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public ISpeechCommand CommandExecute { get; set; }

        public CommandWord()
        {
            CommandAction = CommandAction.Add;
            ControlUI = string.Empty;
            ClassFullName = string.Empty;
            Children = new List<CommandWord>();
            // Starts one day in the past rather than at the current time.
            ActionTime = DateTime.Now.AddDays(-1);
        }


        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
