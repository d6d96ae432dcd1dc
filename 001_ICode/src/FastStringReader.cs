using System;

/// <summary>
/// Reads a text line by line without copying it; ReadLine returns null at the end.
/// </summary>
public class FastStringReader : IDisposable
{
    private string _text;
    private int _pos;

    public FastStringReader(string text)
    {
        _text = text ?? "";
    }

    public string ReadLine()
    {
        if (_text == null || _pos >= _text.Length)
        {
            return null;
        }
        int start = _pos;
        while (_pos < _text.Length && _text[_pos] != '\n' && _text[_pos] != '\r')
        {
            _pos++;
        }
        string line = _text.Substring(start, _pos - start);
        if (_pos < _text.Length && _text[_pos] == '\r')
        {
            _pos++;
        }
        if (_pos < _text.Length && _text[_pos] == '\n')
        {
            _pos++;
        }
        return line;
    }

    public void Dispose()
    {
        _text = null;
    }
}
