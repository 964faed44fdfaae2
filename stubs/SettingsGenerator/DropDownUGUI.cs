// Stand-in for the Settings Generator asset's Zenvelin.UGUIComponentsForSettings.DropDownUGUI (plain): a dropdown holding its options and selected index; draws nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenvelin.UGUIComponentsForSettings
{
    public class DropDownUGUI : MonoBehaviour
    {
        private readonly List<string> _options = new List<string>();
        private int _selectedIndex;
        private bool _isOpen;

        /// <summary>Raised with the new index whenever the selected index changes.</summary>
        public event Action<int> OnSelectionChanged;

        public bool DropDownIsOpen => _isOpen;

        /// <summary>The selected option's index, kept within the options; setting a different one raises OnSelectionChanged.</summary>
        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                int index = _options.Count == 0 ? 0 : Mathf.Clamp(value, 0, _options.Count - 1);
                if (index == _selectedIndex)
                    return;
                _selectedIndex = index;
                OnSelectionChanged?.Invoke(_selectedIndex);
            }
        }

        /// <summary>Replaces the options; the selected index is kept when still within them.</summary>
        public void SetOptions(List<string> options)
        {
            _options.Clear();
            if (options != null)
                _options.AddRange(options);
            if (_selectedIndex >= _options.Count)
                _selectedIndex = Math.Max(0, _options.Count - 1);
        }

        public void CloseDropdown()
        {
            _isOpen = false;
        }
    }
}
