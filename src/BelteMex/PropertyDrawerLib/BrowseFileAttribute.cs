/*
 * Property attribute holding file-browse options: folder mode, allowed extensions, default-root
 * method name.
 */
namespace BelteMex.PropertyDrawerLib
{
    using UnityEngine;

    public class BrowseFileAttribute : PropertyAttribute
    {
        public bool BrowseFolder;
        public string[] Extensions;
        public string GetDefaultRootMethod;
    }
}
