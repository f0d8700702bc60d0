/*
 * Speaks text through two shared speech synthesizers that are set up once from
 * SpeechSetting.Setting's rate and voice gender. Speak, SpeakAsync, Stop and Resume all drive the
 * first synthesizer. SpeakAsyncOnSpeech uses the second, and only that synthesizer's completions
 * are passed on through the static PlayCompleted event. VoiceRateTest builds a separate
 * synthesizer to preview a rate and gender. Dispose releases the first shared synthesizer only.
 */
using System;
using System.Collections.Generic;
using System.Speech.Synthesis;
using static SolteVan.Ctrl.SpeechSetting;
using System.Threading;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 微软语音播放
    /// 播放新消息
    /// </summary>
    public class VoicePlay : IDisposable
    {
        private static SpeechSynthesizer speechSynthesizer;
        private static SpeechSynthesizer speechSynthesizer1;
        public static event EventHandler<SpeakCompletedEventArgs> PlayCompleted;
        static VoicePlay()
        {
            speechSynthesizer = new SpeechSynthesizer();
            VoiceGender voice = VoiceGender.Female;
            // The setting's gender is cast to its integer value and parsed as the VoiceGender with
            // the same number, so the two enums must keep matching numbering.
            voice = (VoiceGender)Enum.Parse(typeof(VoiceGender), ((int)SpeechSetting.Setting.PlayVoiceGender).ToString());
            speechSynthesizer.Rate = (int)Setting.SpeechRate;
            speechSynthesizer.Volume = 100;
            // Picks the installed voice that best matches the gender and adult age hints.
            speechSynthesizer.SelectVoiceByHints(voice, VoiceAge.Adult);

            speechSynthesizer1 = new SpeechSynthesizer();
            speechSynthesizer1.Rate = (int)Setting.SpeechRate;
            speechSynthesizer1.Volume = 100;
            speechSynthesizer1.SelectVoiceByHints(voice, VoiceAge.Adult);
            // Only this second synthesizer forwards completions, so PlayCompleted reports text
            // spoken through SpeakAsyncOnSpeech.
            speechSynthesizer1.SpeakCompleted += speechSynthesizer_SpeakCompleted;
        }

        private static void speechSynthesizer_SpeakCompleted(object sender, SpeakCompletedEventArgs e)
        {
            // With no subscribers, the completion is dropped.
            if (PlayCompleted != null)
            {
                PlayCompleted(sender, e);
            }
        }

        /// <summary>
        /// 播放语音
        /// </summary>
        /// <param name="playText"></param>
        internal static void SpeakAsyncOnSpeech(string playText)
        {
            // This text goes to the second synthesizer, so Stop and Resume do not pause it.
            speechSynthesizer1.SpeakAsync(playText);
        }
        /// <summary>
        /// 异步播放
        /// </summary>
        /// <param name="playText"></param>
        public static void SpeakAsync(string playText)
        {
            speechSynthesizer.SpeakAsync(playText);
        }

        /// <summary>
        /// 同步播放
        /// </summary>
        /// <param name="playText"></param>
        public static void Speak(string playText)
        {
            // Blocks the calling thread until the text has been spoken.
            speechSynthesizer.Speak(playText);
        }

        /// <summary>
        /// 异步播放
        /// </summary>
        /// <param name="lstPlayText"></param>
        public static void SpeakAsync(List<string> lstPlayText)
        {
            // A null list is skipped; each text is queued in order on the first synthesizer.
            if (lstPlayText != null)
            {
                foreach (var playText in lstPlayText)
                {
                    SpeakAsync(playText);
                    // Blocks the caller for 200 ms per item, so five texts hold it for about one
                    // second.
                    Thread.Sleep(200);
                }
            }
        }
        /// <summary>
        /// 暂停播放
        /// </summary>
        public static void Stop()
        {
            // Pauses rather than cancels, so queued text keeps its place and continues after
            // Resume.
            if (speechSynthesizer.State != SynthesizerState.Paused)
            {
                speechSynthesizer.Pause();
            }
        }

        /// <summary>
        /// 恢复继续播放
        /// </summary>
        public static void Resume()
        {
            if (speechSynthesizer.State == SynthesizerState.Paused)
            {
                speechSynthesizer.Resume();
            }
        }

        public static void VoiceRateTest(int rate, PlayVoiceGender playVoiceGender, string text)
        {
            VoiceGender voice = VoiceGender.Male;
            // Uses the same integer mapping between the two gender enums as the static setup.
            voice = (VoiceGender)Enum.Parse(typeof(VoiceGender), ((int)playVoiceGender).ToString());
            SpeechSynthesizer speechSyn = new SpeechSynthesizer();
            speechSyn.Rate = rate;
            speechSyn.Volume = 100;
            speechSyn.SelectVoiceByHints(voice, VoiceAge.Adult);
            speechSyn.SpeakAsync(text);
            // Each preview gets its own synthesizer, which is disposed when its single prompt
            // completes.
            speechSyn.SpeakCompleted += (sender, e) => { speechSyn.Dispose(); };
        }

        public void Dispose()
        {
            speechSynthesizer.Dispose();
        }
    }
}
