/*
 * Asset holding one language's string table. Lookups use the SortedDictionary, and Unity
 * serialization round-trips it through two parallel lists, flattened before saving and rebuilt
 * after loading.
 */
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(menuName = "Scriptable Object/Localization Data")]
public class LocalizationData : ScriptableObject, ISerializationCallbackReceiver
{

    //Fake dictionary
    [SerializeField]
    private List<string> _keys = new List<string>();
    [SerializeField]
    private List<string> _values = new List<string>();
    public SortedDictionary<string, string> localizedStrings = new SortedDictionary<string, string>();

    public void OnBeforeSerialize()
    {
        _keys.Clear();
        _values.Clear();

        foreach (KeyValuePair<string, string> pair in localizedStrings)
        {
            _keys.Add(pair.Key);
            _values.Add(pair.Value);
        }
    }

    public void OnAfterDeserialize()
    {
        localizedStrings = new SortedDictionary<string, string>();

        // Pairs are restored only up to the shorter list, and a repeated key makes Add throw.
        for (int i = 0; i != Mathf.Min(_keys.Count, _values.Count); i++)
        {
            localizedStrings.Add(_keys[i], _values[i]);
        }
    }

    public string GetLocalizedString(string ID)
    {
        if (localizedStrings.ContainsKey(ID))
        {
			return localizedStrings[ID];
		}
        
        // Unknown IDs come back unchanged, so untranslated text shows its ID.
        return ID;
    }
}
