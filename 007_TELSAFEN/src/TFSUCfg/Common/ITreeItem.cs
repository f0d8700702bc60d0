/*
 * Contract for tree items: a settable DisplayName and ChildProperty string.
 */
namespace TFSUCfg.Common
{
    public interface ITreeItem
    {
        string DisplayName { get; set; }
        string ChildProperty { get; set; }
    }
}
