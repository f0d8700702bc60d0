/*
 * Hands out one speech synthesizer, created on the first request. Every caller shares it, so a
 * voice or rate set by one caller applies to all.
 */
using System.Speech.Synthesis;

namespace FenroRen.User.Extend
{
    /// <summary>
    /// 告警语音播报共用的一个语音合成器
    /// </summary>
    public static class VoiceReader
    {
        private static SpeechSynthesizer reader;

        public static SpeechSynthesizer GetReaderHandler()
        {
            if (reader == null)
            {
                reader = new SpeechSynthesizer();
            }
            return reader;
        }
    }
}
