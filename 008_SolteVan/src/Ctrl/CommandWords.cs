/*
 * Keeps one process-wide list of voice command entries that screens register through AddCommand;
 * the static constructor creates the empty list before first use.
 */
using System.Collections.Generic;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 各界面登记的语音命令（默认命令，用户保存的设置再覆盖其上）
    /// </summary>
    public static class CommandWords
    {
        static CommandWords()
        {
            Commands = new List<CommandWord>();
        }

        /// <summary>
        /// 已登记的命令
        /// </summary>
        public static List<CommandWord> Commands { get; private set; }

        /// <summary>
        /// 登记一条命令；同一界面类的同一操作只登记一次
        /// </summary>
        public static void AddCommand(string text, string attachedText, string uiName, string classFullName, CommandAction action)
        {
            CommandWord word = new CommandWord
            {
                IsCommand = true,
                CommandText = text,
                AttachedText = attachedText,
                ControlUI = uiName,
                ClassFullName = classFullName,
                CommandAction = action
            };
            // Duplicates are found by the new entry's Id; a later registration with an Id already
            // present is dropped, so the first entry's text and action are kept.
            if (!Commands.Exists(item => item.Id == word.Id))
            {
                Commands.Add(word);
            }
        }
    }
}
