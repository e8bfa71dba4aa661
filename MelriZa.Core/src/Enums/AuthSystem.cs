/*
 * Has only None, which is 0 and so the default value.
 */
namespace MelriZa.Enums
{
    public enum AuthSystem
    {
        None = 0,
    }
}
