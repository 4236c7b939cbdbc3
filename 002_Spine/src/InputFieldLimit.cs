/*
 * Filters typing into its InputField: punctuation, separators, whitespace and symbols are dropped,
 * and when limit is nonzero a character is dropped once the existing text already takes limit
 * UTF-8 bytes.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputFieldLimit : MonoBehaviour
{
    public int limit;

    InputField inputField;

    void Start()
    {
        inputField = GetComponent<InputField>();
        inputField.onValidateInput += OnValidateInputHandler;
    }

    char OnValidateInputHandler(string text, int charIndex, char addedChar)
    {
        if (char.IsPunctuation(addedChar) || char.IsSeparator(addedChar) || char.IsWhiteSpace(addedChar) || char.IsSymbol(addedChar))
            return '\0';

        // Only the text before the new character is measured; with limit 6, "你好" already uses 6
        // bytes, so any further input is refused.
        if (limit != 0 && System.Text.Encoding.UTF8.GetBytes(text.ToCharArray()).Length >= limit)
            return '\0';

        return addedChar;
    }
}
