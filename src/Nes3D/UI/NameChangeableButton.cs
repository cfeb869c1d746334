using System;
using UnityEngine;
using UnityEngine.UI;

namespace Nes3D.UI
{
    /// <summary>
    /// A preset button whose label the user can rename; the owner learns the new name with the
    /// button's index.
    /// </summary>
    public class NameChangeableButton : MonoBehaviour
    {
        public int index;
        public event Action<int, string> onChangeName;

        /// <summary>
        /// Called when the user ends editing the name; a blank name keeps the old one.
        /// </summary>
        public void ChangeName(string name)
        {
            if (string.IsNullOrEmpty(name?.Trim()))
                return;
            GetComponentInChildren<Text>().text = name;
            if (onChangeName != null)
                onChangeName(index, name);
        }
    }
}
