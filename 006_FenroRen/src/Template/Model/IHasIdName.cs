/*
 * Interfaces for objects with a settable string Id and Name, and for read-only current-id
 * providers.
 */
namespace FenroRen.Template.Model
{
    public interface IHasIdName
    {
        string Id { get; set; }

        string Name { get; set; }
    }

    public interface IIdGenerator
    {
        string CurrentId { get; }
    }
}
