/*
 * Holds the speech recognition and answer settings and a rolling log of speech events, exposed as
 * a lazily loaded static instance. Read builds that instance from the user XML file, falling back
 * to defaults. It then attaches the command list from CommandWords and overlays saved command
 * values onto it by Id. Save writes the settings and the command list to the same file and reloads
 * the instance only when both writes succeed. Setters raise PropertyChanged so bound views
 * refresh, and the joined log text is cached until AddText or Clear resets it.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TelsaFen.Common;
using SolteVan.Helper;
using System.Windows;
using SolteVan.Windows;
using System.ComponentModel;
using TelsaFen;

namespace SolteVan.Ctrl
{

    ///SpeechSetting
    [XmlNode("IsFitSpeech", "SpeechSetting")]
    public class SpeechSetting : INotifyPropertyChanged
    {
        static SpeechSetting setting;

        //朗读声音语速
        private double speechRate;

        private ObservableCollection<string> speechEventTexts;


        public static SpeechSetting Setting
        {
            get
            {
                // Read assigns setting on every path, including its catch block, so the first
                // access fills it.
                if (setting == null)
                {
                    Read();
                }
                return setting;
            }
        }

        public List<CommandWord> Commands { get; set; }


        [XmlAttribute]
        public string Id
        {
            get { return "SpeechSetting"; }
        }

        [XmlAttribute]
        public Boolean OpenSpeechRecognize { get; set; }

        [XmlAttribute]
        public Boolean OpenSpeechAnswer { get; set; }

        [XmlAttribute]
        public double SpeechRate
        {
            // Only the returned value is rounded; the stored value keeps full precision, so
            // setting 1.23456 reads back as 1.23.
            get { return Math.Round(speechRate, 2); }
            set
            {
                speechRate = value;
                OnPropertyChanged("SpeechRate");
            }
        }

        [XmlAttribute]
        public int Language
        {
            get { return (int)SpeechLanguage; }
            // The number is parsed as a string, so a value with no named member still converts to
            // that numeric value instead of throwing.
            set { SpeechLanguage = (SpeechLanguage)Enum.Parse(typeof(SpeechLanguage), value.ToString()); }
        }

        public SpeechLanguage SpeechLanguage { get; set; }

        [XmlAttribute]
        public int VoiceGender
        {
            get { return (int)PlayVoiceGender; }
            set { PlayVoiceGender = (PlayVoiceGender)Enum.Parse(typeof(PlayVoiceGender), value.ToString()); }
        }

        public PlayVoiceGender PlayVoiceGender { get; set; }

        public ObservableCollection<string> SpeechEventTexts
        {
            get { return speechEventTexts; }
            set
            {
                speechEventTexts = value;
                OnPropertyChanged("SpeechEventTexts");
            }
        }

        private string speechText = string.Empty;
        public string SpeechText
        {
            get
            {
                // An empty cache means the text must be rebuilt from the collection, one entry per
                // line.
                if (string.IsNullOrEmpty(speechText))
                {
                    speechText = string.Join("\r\n", SpeechEventTexts);
                }
                return speechText;
            }
            set
            {
                speechText = value;
                OnPropertyChanged("SpeechText");
            }
        }

        public Boolean IsCreateSuccess { get; set; }


        public SpeechSetting()
        {
            speechEventTexts = new ObservableCollection<string>();

            SpeechLanguage = SolteVan.Ctrl.SpeechLanguage.zh_CN;
            PlayVoiceGender = SolteVan.Ctrl.PlayVoiceGender.NotSet;

        }

        public void AddText(string text)
        {
            // Once the log passes 1000 entries, the 200 oldest are dropped before adding, so 1001
            // entries become 801 and then 802.
            if (SpeechEventTexts.Count > 1000)
            {
                for (int index = 0; index < 200; index++)
                {
                    SpeechEventTexts.RemoveAt(0);
                }
            }
            SpeechEventTexts.Add(String.Format(">> {0} {1}；", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), text));
            // Clearing the cache raises SpeechText's change notice, and the next read rebuilds the
            // text with the new entry.
            SpeechText = string.Empty;
        }

        public static void Save(SpeechSetting speechSetting)
        {
            XMLProcess xmlPocess = new XMLProcess(GarnoViaXmlPath.UserXmlFilePath);

            // Because of the short-circuit, the commands are written only if the settings write
            // succeeded, and the reload runs only when both succeed.
            if (xmlPocess.Save(speechSetting) && xmlPocess.Save(speechSetting.Commands))
            {
                Read();
            }
        }


        public static void Read()
        {
            try
            {
                XMLProcess xmlPocess = new XMLProcess(GarnoViaXmlPath.UserXmlFilePath);

                List<SpeechSetting> lstSettins = xmlPocess.Read<SpeechSetting>();

                if (lstSettins.Count > 0)
                {
                    setting = lstSettins[0];
                }
                else
                {
                    setting = new SpeechSetting();
                }
                // Merge updates the items of this list in place, so it must be assigned before the
                // saved commands are merged.
                setting.Commands = CommandWords.Commands;

                List<CommandWord> lstCommands = xmlPocess.Read<CommandWord>();
                Merge(lstCommands);

            }
            catch (Exception ex)
            {
                MsgBox.Error(IsFitLanguageService.GetString("LNG_CustomKey181"), ex);
                // A failed reload keeps the settings already in memory; defaults are created only
                // when none exist yet.
                if (setting == null)
                {
                    setting = new SpeechSetting();
                    setting.Commands = CommandWords.Commands;
                }
            }

        }

        private static void Merge(List<CommandWord> lstCommands)
        {
            foreach (CommandWord word in lstCommands)
            {
                foreach (CommandWord item in setting.Commands)
                {
                    // A saved command whose Id matches no entry is ignored, and if Ids repeat in
                    // the saved list, the last one read wins.
                    if (word.Id.Equals(item.Id))
                    {
                        item.IsCommand = word.IsCommand;
                        item.CommandText = word.CommandText;
                        item.AttachedText = word.AttachedText;
                    }
                }
            }
        }


        public void Clear()
        {
            SpeechEventTexts.Clear();
            SpeechText = string.Empty;
        }


        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }


}
