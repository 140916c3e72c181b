/*
 * Adds save-format version tracking to a singleton. load compares the integer stored under
 * SystemSaveKey plus "::SystemVersion" with the current SystemVersion and sets the protected
 * flags. save writes the current version back. load has to run before subclasses read the flags.
 */
using UnityEngine;

public abstract class MonoBehaviourSingletonVersioned<T> : MonoBehaviourSingleton<T> where T : MonoBehaviour
{
    protected int SystemVersionPrevious { get; private set; }
    protected bool SystemVersionChanged { get; private set; }
    protected bool SystemVersioningIsNew { get; private set; }
    private string SystemVersionSaveKey { get { return SystemSaveKey + "::SystemVersion"; } }

    public abstract int SystemVersion { get; }
    protected abstract string SystemSaveKey { get; }

    public virtual void load()
    {
        if (SaveSystem.has_key(SystemVersionSaveKey, SaveKeyType.Other))
        {
            // A stored version that differs from the current one sets SystemVersionChanged, and
            // the old number stays readable.
            SystemVersionPrevious = SaveSystem.get_int(SystemVersionSaveKey, SystemVersion);
            if (SystemVersionPrevious != SystemVersion)
            {
                SystemVersionChanged = true;
            }
        }
        else if (!Main.IsFirstSession)
        {
            // With no stored version in a later session, the player predates versioning. On a
            // first session all flags stay false.
            SystemVersioningIsNew = true;
        }
    }

    public virtual void save()
    {
        SaveSystem.set_int(SystemVersionSaveKey, SystemVersion);
    }
}
