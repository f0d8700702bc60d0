/*
 * Speech settings and a command contract. SpeechLanguage offers en_US and zh_CN, and
 * PlayVoiceGender offers NotSet, Male, Female and Neutral, with each member tagged with a language
 * key. ISpeechCommand takes a CommandAction with text and returns a string, and AddCommand
 * registers commands.
 */
using System.Speech.Recognition;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 定义语音输入的语言类型
    /// </summary>
    public enum SpeechLanguage
    {
        [TelsaFen.Common.EnumDisplayName("LNG_CustomKey658")]
        en_US = 0,
        [TelsaFen.Common.EnumDisplayName("LNG_CustomKey657")]
        zh_CN = 1
    }

    /// <summary>
    /// 语音播放的声音性别
    /// </summary>
    public enum PlayVoiceGender
    {
        [TelsaFen.Common.EnumDisplayName("LNG_Default")]
        NotSet = 0,
        [TelsaFen.Common.EnumDisplayName("LNG_MaleVoice")]
        Male = 1,
        [TelsaFen.Common.EnumDisplayName("LNG_FemaleVoice")]
        Female = 2,
        [TelsaFen.Common.EnumDisplayName("LNG_Neutral")]
        Neutral = 3
    }

    /// <summary>
    /// 定义语音编辑指令
    /// </summary>
    public interface ISpeechCommand
    {
        string Execute(CommandAction action, string text);
        void AddCommand();
    }
}
