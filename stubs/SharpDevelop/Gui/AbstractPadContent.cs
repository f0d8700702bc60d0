// Stand-in for the shell host: the base class of the parts' pads.

using System;

namespace ICSharpCode.SharpDevelop.Gui
{
    public abstract class AbstractPadContent : IDisposable
    {
        /// <summary>
        /// What the pad shows.
        /// </summary>
        public abstract object Control { get; }

        /// <summary>
        /// The pad's place in the workbench's side area; null when the pad is not registered at
        /// /Workbench/Pads.
        /// </summary>
        public PadDescriptor PadDescriptor { get; internal set; }

        /// <summary>
        /// Called when the workbench closes: the pad leaves the side area.
        /// </summary>
        public virtual void Dispose()
        {
            this.PadDescriptor = null;
        }
    }
}
