/*
 * Alarm sound linkage commands. SoundAction plays the first built-in sound resource through
 * SoundPlayer, and LocalSoundAction plays a user-configured file through a shared MediaPlayer.
 * Each command starts playback on a delegate's asynchronous BeginInvoke, and the actual playback
 * is queued on the WPF dispatcher. Mete triggers play only when the alarm flag is "BEGIN"; object
 * triggers play whenever alarm info is present. Execute always returns true.
 */
using FenroRen.Alarm.JsObj;
using FenroRen.Alarm.Manager;
using FenroRen.ObjM;
using FenroRen.ObjM.VM;
using DorreVo.Model;
using DorreVo.Properties;
using TelsaFen.Common;
using System;
using System.IO;
using System.Media;

namespace DorreVo.Action
{
    /// <summary>
    ///     播放系统报警声音
    /// </summary>
    public class SoundAction : LinkageCmd
    {
        #region field
        /// <summary>
        /// Four resource streams are held, but only index 0 is played. The stream is reused across
        /// plays.
        /// </summary>
        private Stream[] _Sounds = new Stream[] { Resources._1, Resources._2, Resources._3, Resources._4 };
        #endregion field

        #region construct
        public SoundAction()
        {
            Name = "SoundAlert";
            DisplayName = IsFitLanguageService.GetString("LNG_CustomKey350");
            Classification = IsFitLanguageService.GetString("LNG_CustomKey351");
        }
        #endregion construct

        private delegate void AlarmFun(JsAlarm alarm);

        private void PlaySound(JsAlarm alarm)
        {
            var point= System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() => {

                var player = new SoundPlayer();
                var source = _Sounds[0];
                // The shared stream is rewound so every play starts at the beginning rather than
                // at the end left by the last play.
                source.Position = 0;

                player.Stream = null;
                player.Stream = source;
                // Play is asynchronous, so the dispatcher callback returns immediately after
                // starting the sound.
                player.Play();
            }), null);
        }

        public override bool Execute(MeteVM mete)
        {
            // Only alarm start events ("BEGIN") produce sound; other flags and missing alarm info
            // just return true.
            if (mete!=null && mete.AlarmInfo != null && mete.AlarmInfo.Model.AlarmFlag=="BEGIN")
            {
                if (mete.AlarmInfo != null)
                {
                    AlarmFun fun = new AlarmFun(PlaySound);
                    // Runs PlaySound asynchronously through the delegate, so Execute returns
                    // without waiting for the dispatcher.
                    fun.BeginInvoke(mete.AlarmInfo.Model, null, null);
                }
            }
            return true;
        }
        
        /// <summary>
        /// Plays for any object call, without checking the alarm flag. A null object or missing
        /// alarm info is skipped.
        /// </summary>
        public override bool Execute(ObjMonitoredVM objvm)
        {
            if (objvm != null && objvm.AlarmInfo != null)
            {
                AlarmFun fun = new AlarmFun(PlaySound);
                fun.BeginInvoke(objvm.AlarmInfo.Model, null, null);
            }
            return true;
        }
    }

    /// <summary>
    ///     本地播放声音
    /// </summary>
    public class LocalSoundAction : LinkageCmd
    {
        /// <summary>
        /// One player is shared by all plays of this command, so opening a new file replaces
        /// whatever it was playing.
        /// </summary>
        System.Windows.Media.MediaPlayer mplayer = new System.Windows.Media.MediaPlayer();

        #region construct
        public LocalSoundAction()
        {
            Name = "LocalSoundAlert";
            DisplayName = IsFitLanguageService.GetString("LNG_CustomKey352");
            Classification = IsFitLanguageService.GetString("LNG_CustomKey351");

            ParamHeaderList = new System.Collections.Generic.List<jsObj.JsParam>();
            // A single FilePath parameter, which PlaySound reads only when exactly one parameter
            // is set.
            jsObj.JsParam param1 = new jsObj.JsParam()
            {
                name = IsFitLanguageService.GetString("LNG_CustomKey353"),
                type = "FilePath",
                isMust = true,
                discrib = IsFitLanguageService.GetString("LNG_CustomKey353")
            };
            ParamHeaderList.Add(param1);
        }
        #endregion construct

        private delegate void AlarmFun();

        private void PlaySound()
        {
            string filePath = null;
            // Any parameter count other than one leaves filePath null, so nothing is played.
            if (Params != null && Params.Count == 1)
            {
                filePath = Params[0].value;
            }
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() => {
                if (!string.IsNullOrEmpty(filePath))
                {
                    // RelativeOrAbsolute accepts both full paths and relative ones.
                    mplayer.Open(new System.Uri(filePath, System.UriKind.RelativeOrAbsolute));
                    try
                    {
                        mplayer.Play();
                    }
                    catch
                    {
                        // A failure raised by Play is shown as a localized error box instead of
                        // propagating.
                        SolteVan.Windows.MsgBox.Error(IsFitLanguageService.GetString("LNG_CustomKey354"));
                    }
                }
            }), null);
        }

        public override bool Execute(MeteVM mete)
        {
            // As with SoundAction, only "BEGIN" alarms trigger playback from a mete.
            if (mete != null && mete.AlarmInfo != null && mete.AlarmInfo.Model.AlarmFlag == "BEGIN")
            {
                if (mete.AlarmInfo != null)
                {
                    AlarmFun fun = new AlarmFun(PlaySound);
                    fun.BeginInvoke(null, null);
                }
            }
            return true;
        }

        public override bool Execute(ObjMonitoredVM objvm)
        {
            if (objvm != null && objvm.AlarmInfo != null)
            {
                // Any object with alarm info triggers playback, whatever its alarm flag.
                AlarmFun fun = new AlarmFun(PlaySound);
                fun.BeginInvoke(null, null);
            }
            return true;
        }
    }
}
