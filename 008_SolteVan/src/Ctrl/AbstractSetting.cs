/*
 * Base class for a setting page that also acts as a command. Subclasses supply the Control that is
 * shown and may set a localized header, a description and an owner.
 */
using System;
using ICSharpCode.Core.Presentation;
using ICSharpCode.Core;
using System.Windows.Controls;

namespace SolteVan.Ctrl
{
    public abstract class AbstractSetting : ISetting, ICSharpCode.Core.ICommand
    {
        public abstract System.Windows.Controls.Control Control { get; }

        private ICSharpCode.Core.Presentation.LanguageDependentExtension titleNameLocalizeExtension;
        /// <summary>
        /// Builds a StringParseExtension from the text with UsesAccessors off. Its resolved Value
        /// is copied once into HeaderTitle, so the title does not change by itself afterwards.
        /// </summary>
        protected void SetLocalizedTitle(string text)
        {
            this.titleNameLocalizeExtension = new StringParseExtension(text) { UsesAccessors = false };
            this.HeaderTitle = this.titleNameLocalizeExtension.Value;
        }

        public event EventHandler OwnerChanged;
        public virtual string HeaderTitle
        {
            get;
            set;
        }

        public virtual string Description
        {
            get;
            set;
        }

        public virtual object Owner
        {
            get;
            set;
        }

        /// <summary>
        /// Throws unless a subclass overrides it.
        /// </summary>
        public virtual void Run()
        {
            throw new NotImplementedException();
        }

        public virtual void Dispose()
        {

        }
    }
}
