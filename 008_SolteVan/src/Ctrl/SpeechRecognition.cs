/*
 * Wraps one static System.Speech recognition engine that listens continuously on the default audio
 * device and turns recognized phrases into calls on registered command handlers. Start re-reads
 * SpeechSetting, stops any running engine, then builds a new engine for the configured culture,
 * subscribes its events and loads a grammar built from SpeechSetting.Setting.Commands. Recognized
 * text is marshalled to a UI dispatcher and matched to a CommandWord by exact text, with the
 * lookup prefix split off as the argument. The match is throttled per command and passed to the
 * ISpeechCommand bound through ActivateCommand. When that executor returns answer text and answers
 * are enabled, listening is paused while VoicePlay speaks and resumed from its PlayCompleted
 * event, and progress and errors go to the shared log through SpeechSetting.Setting.AddText.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Speech.Recognition;
using System.Speech.Synthesis;
using System.Windows.Controls;
using System.Globalization;
using System.Windows.Threading;
using System.Threading;
using TelsaFen.Common;

namespace SolteVan.Ctrl
{

    /// <summary>
    /// 实现语音识别
    /// </summary>
    public class SpeechRecognition : IDisposable
    {
        /// <summary>
        /// 语音聆听的信息
        /// </summary>
        public static event EventHandler<AudioLevelUpdatedEventArgs> AudioLevelUpdated;

        /// <summary>
        /// Replaced by CreateSpeechEngine on each Start; Pause, Resume and Dispose all act on
        /// whichever instance it currently holds.
        /// </summary>
        private static SpeechRecognitionEngine speechRecognitionEngine = null;

        /// <summary>
        /// Used here only for its Dispatcher, which belongs to the thread that first initialised
        /// this class, so recognition callbacks can be run on that thread.
        /// </summary>
        private static TextBox txtCtrl = new TextBox();

        /// <summary>
        /// 是否在聆听中
        /// </summary>
        public static bool IsListening { get; set; }

        /// <summary>
        /// 启动语音识别时输出的信息
        /// </summary>
        public static string StartMsg { get; set; }

        /// <summary>
        /// 自动启用
        /// </summary>
        public static void AutoStart()
        {
            // Starts only when recognition is switched on in the current settings; otherwise no
            // engine is created.
            if (SpeechSetting.Setting.OpenSpeechRecognize)
            {
                Start();
            }
        }

        /// <summary>
        /// 启用语音识别
        /// </summary>
        public static void Start()
        {
            // Read first so InitSpeechEngine and LoadGrammar see the saved language and command
            // list; Stop then tears down any running engine before a new one is built.
            SpeechSetting.Read();
            Stop();
            InitSpeechEngine(SpeechSetting.Setting.SpeechLanguage);
        }

        /// <summary>
        /// 结束语音识别
        /// </summary>
        public static void Stop()
        {
            // Has no effect unless an engine exists and is listening, so calling Stop twice or
            // before Start does nothing.
            if (speechRecognitionEngine != null && IsListening)
            {
                try
                {
                    // The two messages bracket the shutdown in the log; if a call throws,
                    // IsListening stays true and the failure message is logged instead of the
                    // exception propagating.
                    SpeechSetting.Setting.AddText(IsFitLanguageService.GetString("LNG_CustomKey169"));
                    speechRecognitionEngine.RecognizeAsyncStop();
                    speechRecognitionEngine.Dispose();
                    SpeechSetting.Setting.AddText(IsFitLanguageService.GetString("LNG_CustomKey170"));
                    IsListening = false;
                }
                catch 
                {
                    SpeechSetting.Setting.AddText(IsFitLanguageService.GetString("LNG_CustomKey171"));
                }
            }
        }

        /// <summary>
        /// 激活命令
        /// </summary>
        /// <param name="obj"></param>
        public static void ActivateCommand(object obj)
        {
            // A null object, or one that does not implement ISpeechCommand, is ignored without a
            // log entry.
            if (obj != null && obj is ISpeechCommand)
            {
                string classFullName = obj.GetType().FullName;
                // Matches on the runtime type's full name, so every CommandWord registered for
                // that class gets this instance as its executor, replacing any earlier one.
                List<CommandWord> commands = SpeechSetting.Setting.Commands.
                    Where(item => item.ClassFullName.Equals(classFullName)).ToList();
                if (commands.Count > 0)
                {
                    foreach (CommandWord command in commands)
                    {
                        command.CommandExecute = (ISpeechCommand)obj;
                    }
                }
                else
                {
                    // No registered command names this class, so the only result is a log entry
                    // carrying the class name.
                    SpeechSetting.Setting.AddText(string.Format(IsFitLanguageService.GetString("LNG_CustomKey172"), classFullName));
                }
            }
        }

        /// <summary>
        /// 添加语音命令行
        /// </summary>
        /// <param name="text">语音文本</param>
        /// <param name="attachedText">命令行中附属的文本，此属性针对查询操作使用。只有查询类型</param>
        /// <param name="uiName">界面名：如 界面中的按钮 、查询列表界面 等 </param>
        /// <param name="classFullName"></param>
        /// <param name="action">执行的操作</param>
        public static void AddCommand(string text, string attachedText, string uiName, string classFullName, CommandAction action)
        {
            // Forwards to CommandWords.AddCommand with the same arguments.
            CommandWords.AddCommand(text, attachedText, uiName, classFullName, action);
        }

        /// <summary>
        /// 语音识别事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void SpeechRecognitionEngine_SpeechRecognized(object sender, SpeechRecognizedEventArgs e)
        {
            // Called on the engine's thread; non-empty results are queued with BeginInvoke onto
            // txtCtrl's dispatcher, so handlers and logging run on that thread without blocking
            // the engine.
            if (!string.IsNullOrEmpty(e.Result.Text))
            {
                txtCtrl.Dispatcher.BeginInvoke(new Action(() =>
                   {
                       // The command runs before the recognized text is logged, so any log lines
                       // the command writes appear first.
                       ExecuteCommand(e);
                       SpeechSetting.Setting.AddText(IsFitLanguageService.GetString("LNG_CustomKey173") + e.Result.Text);
                   }));
            }
        }

        /// <summary>
        /// 语音聆听的状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void SpeechRecognitionEngine_AudioLevelUpdated(object sender, AudioLevelUpdatedEventArgs e)
        {
            // Re-raises the engine's level updates to static subscribers, passing the engine as
            // sender.
            if (AudioLevelUpdated != null)
            {
                AudioLevelUpdated(sender, e);
            }
        }

        /// <summary>
        /// 检测到语音识别事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void SpeechRecognitionEngine_SpeechDetected(object sender, SpeechDetectedEventArgs e)
        {
        }

        /// <summary>
        /// 语音识别不理想的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void SpeechRecognitionEngine_SpeechRecognitionRejected(object sender, SpeechRecognitionRejectedEventArgs e)
        {
        }

        /// <summary>
        /// 语音识别聆听完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void SpeechRecognitionEngine_RecognizeCompleted(object sender, RecognizeCompletedEventArgs e)
        {
        }

        /// <summary>
        /// 语音识别发生之前事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void SpeechRecognitionEngine_SpeechHypothesized(object sender, SpeechHypothesizedEventArgs e)
        {
        }

        /// <summary>
        /// 语音回答成功之后的继续侦听事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void VoicePlay_PlayCompleted(object sender, SpeakCompletedEventArgs e)
        {
            // ExecuteCommand paused recognition before speaking an answer; this restarts it, but
            // only while answers are still enabled.
            if (SpeechSetting.Setting.OpenSpeechAnswer)
            {
                Resume();
            }
        }

        /// <summary>
        /// 执行命令
        /// </summary>
        /// <param name="e"></param>
        private static void ExecuteCommand(SpeechRecognizedEventArgs e)
        {
            string strData = e.Result.Text;
            ExecuteCommand(strData);
        }

        /// <summary>
        /// 执行命令
        /// </summary>
        /// <param name="text"></param>
        private static void ExecuteCommand(string text)
        {
            string inputText = text;//输入的全部文本                        
            // Example: for the lookup prefix followed by an object name, inputText becomes just
            // the prefix, so it matches the single lookup command, and text keeps only the object
            // name as the argument; for any other phrase inputText and text stay equal.
            if (inputText.StartsWith(IsFitLanguageService.GetString("LNG_Lookup")))//针对查询操作进行处理
            {
                inputText = IsFitLanguageService.GetString("LNG_Lookup");
                // Removes the lookup prefix, whatever its length.
                text = text.Substring(inputText.Length);//去掉查询前缀
            }
            // Checks the remaining text, so a lookup with a one-character object name, or any
            // one-character phrase, runs nothing.
            if (text.Length <= 1)
            {
                return;//只有一个字符时匹配的数量将太多，按说与声音功能完全匹配的概率是比较低的，因此直接返回。
            }
            // Exact, case-sensitive match on CommandText; the first match wins, and null is passed
            // on when nothing matches.
            var command = SpeechSetting.Setting.Commands.Find(item => item.CommandText.Equals(inputText));
            ExecuteCommand(command, text);
        }

        /// <summary>
        /// 执行命令
        /// </summary>
        /// <param name="command"></param>
        /// <param name="text">该值为匹配到命令行的值,与inputText相比，去掉查询后的值</param>
        /// <param name="isPlayVoice"></param>
        private static void ExecuteCommand(CommandWord command, string text,  bool isPlayVoice = true)
        {
            // A null command from a failed lookup does nothing.
            if (command != null)
            {
                // Disabled commands (IsCommand false) are only logged with their UI and action
                // names.
                if (command.IsCommand)
                {
                    // Per-command throttle: a repeat of the same command within two seconds of its
                    // last run is dropped without a log entry.
                    if (IsTimeCanAction(command))
                    {
                        SpeechSetting.Setting.AddText(string.Format(IsFitLanguageService.GetString("LNG_CustomKey175"), text, command.ControlUI, command.ActionName));
                        // Without an executor bound through ActivateCommand, the command is only
                        // logged and ActionTime is not updated.
                        if (command.CommandExecute != null)
                        {
                            //发送语音指令结果
                            string sucVoiceText =  command.CommandExecute.Execute(command.CommandAction, text);
                            // The timestamp is taken after Execute returns, so the two-second
                            // window starts when the handler finishes.
                            command.ActionTime = DateTime.Now;
                            if (!string.IsNullOrEmpty(sucVoiceText) && SpeechSetting.Setting.OpenSpeechAnswer)
                            {
                                // isPlayVoice is false for calls from the non-voice overload, so
                                // those calls never pause listening or speak.
                                if (isPlayVoice)
                                {
                                    // Recognition is cancelled before speaking;
                                    // VoicePlay_PlayCompleted resumes it after playback.
                                    Pause();
                                    VoicePlay.SpeakAsyncOnSpeech(sucVoiceText);
                                }
                            }
                        }
                    }
                }
                else
                {
                    SpeechSetting.Setting.AddText(string.Format(IsFitLanguageService.GetString("LNG_CustomKey176"), text, command.ControlUI, command.ActionName));
                }
            }
        }

        /// <summary>
        /// 执行操作    此方法用于无语音的情况下执行操作
        /// </summary>
        /// <param name="classFullName">类型全称</param>
        /// <param name="commandAction">操作</param>
        public static void ExecuteCommand(string classFullName, CommandAction commandAction)
        {
            // Takes the first command matching both class name and action and passes its own
            // CommandText as the argument text; IsCommand and the two-second throttle still apply.
            var command = SpeechSetting.Setting.Commands.Find(
                item => item.ClassFullName.Equals(classFullName) && item.CommandAction == commandAction);
            if (command != null)
            {
                ExecuteCommand(command, command.CommandText, false);
            }
        }

        /// <summary>
        /// 距上次执行是否已超过两秒
        /// </summary>
        /// <param name="command">命令</param>
        private static bool IsTimeCanAction(CommandWord command)
        {
            // Example: last run at 10:00:00 and now 10:00:01.5 gives 1.5 seconds, so false; from
            // 10:00:02 on it is true.
            if ((DateTime.Now - command.ActionTime).TotalSeconds >= 2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 初始化语音识别引擎
        /// </summary>
        /// <param name="language">首选类型：如果没有此类型则选择默认类型如：zh-CN</param>
        private static void InitSpeechEngine(SpeechLanguage language)
        {
            //转换语音模块代码
            string preferredCulture = language.ToString().Replace("_", "-");
            // The enum name is turned into a culture name by swapping underscores for hyphens,
            // e.g. zh_CN becomes zh-CN; an unknown culture name or a missing recognizer throws
            // inside this try and ends in the catch.
            try
            {                
                StartMsg = string.Empty;
                SpeechSetting.Setting.Clear();
                SpeechSetting.Setting.AddText(IsFitLanguageService.GetString("LNG_CustomKey177"));
                //设置区域： 
                Thread.CurrentThread.CurrentCulture = new CultureInfo(preferredCulture);
                // The thread culture is set first because LoadGrammar builds the grammar with
                // Thread.CurrentThread.CurrentCulture.
                speechRecognitionEngine = CreateSpeechEngine(preferredCulture);
                if (speechRecognitionEngine != null)
                {
                    // Unsubscribing first keeps a single PlayCompleted handler across repeated
                    // Starts, so one answer triggers one Resume.
                    VoicePlay.PlayCompleted -= VoicePlay_PlayCompleted;
                    VoicePlay.PlayCompleted += VoicePlay_PlayCompleted;

                    speechRecognitionEngine.SpeechDetected += SpeechRecognitionEngine_SpeechDetected;
                    speechRecognitionEngine.AudioLevelUpdated += SpeechRecognitionEngine_AudioLevelUpdated;
                    speechRecognitionEngine.SpeechRecognized += SpeechRecognitionEngine_SpeechRecognized;//注册识别事件
                    speechRecognitionEngine.SpeechRecognitionRejected += SpeechRecognitionEngine_SpeechRecognitionRejected;
                    speechRecognitionEngine.RecognizeCompleted += SpeechRecognitionEngine_RecognizeCompleted;
                    speechRecognitionEngine.SpeechHypothesized += SpeechRecognitionEngine_SpeechHypothesized;
                    // The grammar and the input must be in place before RecognizeAsync; Multiple
                    // mode keeps recognizing phrase after phrase until cancelled or stopped.
                    LoadGrammar();//加载语音功能集
                    speechRecognitionEngine.SetInputToDefaultAudioDevice();//设置默认语音接受设备。
                    // Up to 10 alternates per result are requested, though only Result.Text is
                    // used.
                    speechRecognitionEngine.MaxAlternates = 10;
                    speechRecognitionEngine.RecognizeAsync(RecognizeMode.Multiple);//开始监听语音命令
                    IsListening = true;
                }
            }
            catch (Exception ex)
            {
                // StartMsg keeps the error text for callers; the format receives the culture, the
                // exception message and a newline.
                StartMsg = string.Format(IsFitLanguageService.GetString("LNG_CustomKey178"), preferredCulture, ex.Message, Environment.NewLine);
                SpeechSetting.Setting.IsCreateSuccess = false;
                SpeechSetting.Setting.AddText(StartMsg);
            }
        }

        /// <summary>
        /// 创建语音识别引擎
        /// </summary>
        /// <param name="preferredCulture">首选类型</param>
        /// <returns></returns>
        private static SpeechRecognitionEngine CreateSpeechEngine(string preferredCulture)
        {
            // Picks the first installed recognizer whose culture name equals the preferred one
            // exactly.
            speechRecognitionEngine = null;
            foreach (RecognizerInfo config in SpeechRecognitionEngine.InstalledRecognizers())
            {
                if (config.Culture.ToString() == preferredCulture)
                {
                    speechRecognitionEngine = new SpeechRecognitionEngine(config);
                    break;
                }
            }
            // Falls back to the first installed recognizer; with none installed the indexer throws
            // and InitSpeechEngine's catch handles it.
            if (speechRecognitionEngine == null)
            {
                SpeechSetting.Setting.AddText(string.Format(IsFitLanguageService.GetString("LNG_CustomKey179"), preferredCulture, 
                    SpeechRecognitionEngine.InstalledRecognizers()[0]));
                speechRecognitionEngine = new SpeechRecognitionEngine(SpeechRecognitionEngine.InstalledRecognizers()[0]);
            }
            // This method also assigns the static field itself, and InitSpeechEngine then stores
            // the same returned instance.
            SpeechSetting.Setting.IsCreateSuccess = true;
            SpeechSetting.Setting.AddText(string.Format(IsFitLanguageService.GetString("LNG_CustomKey180"), speechRecognitionEngine.RecognizerInfo.Culture));
            return speechRecognitionEngine;
        }

        /// <summary>
        /// 加载语音功能集
        /// </summary>
        private static void LoadGrammar()
        {
            // Each command contributes one phrase, but the lookup command contributes one phrase
            // per object name instead, e.g. names A and B give prefix+A and prefix+B, and the bare
            // prefix is not a phrase.
            var commands = SpeechSetting.Setting.Commands;
            //通过choices加载
            var objNames = FenroRen.ObjM.Manager.ObjCfgManager.Instance.GetObjNames();

            Choices choices = new Choices();
            // Disabled commands are included too, so they are still recognized and reach the
            // disabled-command log in ExecuteCommand.
            foreach (var item in commands)
            {
                if (item.CommandText.Equals(IsFitLanguageService.GetString("LNG_Lookup")))
                {                   
                    foreach (var objname in objNames)
                    {
                        choices.Add(item.CommandText + objname);
                    }
                }
                else
                {
                    choices.Add(item.CommandText);  
                }      
            }

            // The grammar accepts exactly one of the phrases per utterance, in the thread culture
            // set in InitSpeechEngine.
            GrammarBuilder grammarBuilder = new GrammarBuilder();
            grammarBuilder.Append(choices);
            grammarBuilder.Culture = Thread.CurrentThread.CurrentCulture;

            Grammar grammar = new Grammar(grammarBuilder);
            speechRecognitionEngine.LoadGrammar(grammar);            
        }

        /// <summary>
        /// 暂停监听
        /// </summary>
        /// <returns></returns>
        public static bool Pause()
        {
            try
            {
                // Ends recognition without finishing current input; any exception, such as when no
                // engine exists, is reported as false.
                speechRecognitionEngine.RecognizeAsyncCancel();
                return true;
            }
            catch 
            {
                return false;
            }
        }

        /// <summary>
        /// 恢复监听
        /// </summary>
        /// <returns></returns>
        public static bool Resume()
        {
            try
            {
                // Restarts continuous recognition; any exception, such as when recognition is
                // already running, is reported as false.
                speechRecognitionEngine.RecognizeAsync(RecognizeMode.Multiple);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 销毁
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Instance method acting on the static engine; exceptions, including the case
                // where no engine was created, are swallowed and IsListening is left unchanged.
                speechRecognitionEngine.RecognizeAsyncStop();
                speechRecognitionEngine.Dispose();
            }
            catch
            {
                
            }
        }
    }
}
