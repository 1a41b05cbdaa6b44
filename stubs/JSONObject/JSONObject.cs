// Stand-in for JSONObject (the classic Unity JSON library, global namespace): the members src/ calls.
// Reads strict JSON text (keys kept in text order) and prints it back compact and stable, so that a
// printed text read again prints the same text (the client and the server sign the printed text).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
    public enum Type { NULL, STRING, INT, DECIMAL, BOOL, OBJECT, ARRAY }

    public Type type = Type.NULL;
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();
    public string str;
    public double n;
    public int iVal;
    public bool b;

    public JSONObject() { }

    public JSONObject(Type t)
    {
        type = t;
    }

    public JSONObject(JSONObject[] objs)
    {
        type = Type.ARRAY;
        list.AddRange(objs);
    }

    // Callers pass only the defaults; the text is always read in full, strictly. Invalid text gives NULL.
    public JSONObject(string str, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        if (str == null)
        {
            return;
        }
        try
        {
            if (Space(str, Read(str, Space(str, 0))) != str.Length)
            {
                throw new FormatException();
            }
        }
        catch (FormatException)
        {
            type = Type.NULL;
            list.Clear();
            keys.Clear();
            this.str = null;
            n = 0;
            iVal = 0;
            b = false;
        }
    }

    public bool IsNull { get { return type == Type.NULL; } }
    public float f { get { return (float)n; } }
    public int Count { get { return list.Count; } }

    public JSONObject this[int index]
    {
        get { return list[index]; }
        set { list[index] = value; }
    }

    public JSONObject this[string index]
    {
        get { return GetField(index); }
        set
        {
            int i = keys.IndexOf(index);
            if (i < 0)
            {
                AddField(index, value);
            }
            else
            {
                list[i] = value;
            }
        }
    }

    /// <summary>
    /// This operator is true only for a BOOL node holding true, since only BOOL nodes set b. The
    /// library's operator tests for non-null alone, so `if (node)` on a present string, number,
    /// object or array is false in this stub but true in the library.
    /// </summary>
    public static implicit operator bool(JSONObject o)
    {
        return o != null && o.b;
    }

    public JSONObject GetField(string name)
    {
        int i = keys.IndexOf(name);
        return i < 0 ? null : list[i];
    }

    public bool HasField(string name)
    {
        return keys.Contains(name);
    }

    public bool HasFields(string[] names)
    {
        foreach (string name in names)
        {
            if (!keys.Contains(name))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Only a NULL node becomes an ARRAY here, and a null item is appended. The library first turns
    /// any node that is not an array into an ARRAY. It also skips a null item, because its bool
    /// operator is false for null.
    /// </summary>
    public void Add(JSONObject obj)
    {
        if (type == Type.NULL)
        {
            type = Type.ARRAY;
        }
        list.Add(obj);
    }

    public void Add(string str)
    {
        Add(MakeString(str));
    }

    /// <summary>
    /// Only a NULL node becomes an OBJECT here; any other type keeps its type and simply gains the
    /// key. A null value is also added, and prints as null. The library turns any node that is not
    /// an object into an OBJECT, keying an array's items by their index. It also adds nothing when
    /// the value is null.
    /// </summary>
    public void AddField(string name, JSONObject obj)
    {
        if (type == Type.NULL)
        {
            type = Type.OBJECT;
        }
        keys.Add(name);
        list.Add(obj);
    }

    public void AddField(string name, string val)
    {
        AddField(name, MakeString(val));
    }

    public void AddField(string name, int val)
    {
        AddField(name, new JSONObject(Type.INT) { iVal = val, n = val });
    }

    // Kept as the float's own shortest text, so 0.1f prints as 0.1.
    public void AddField(string name, float val)
    {
        double d = double.Parse(val.ToString(CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture);
        AddField(name, new JSONObject(Type.DECIMAL) { n = d });
    }

    public void AddField(string name, bool val)
    {
        AddField(name, new JSONObject(Type.BOOL) { b = val });
    }

    // Fields of an object are added (a key already present takes the new value); items of an array are appended.
    public void Merge(JSONObject obj)
    {
        if (obj == null)
        {
            return;
        }
        int count = obj.list.Count;
        for (int i = 0; i < count; i++)
        {
            if (obj.type == Type.OBJECT)
            {
                this[obj.keys[i]] = obj.list[i];
            }
            else if (obj.type == Type.ARRAY)
            {
                Add(obj.list[i]);
            }
        }
    }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        Print(this, sb);
        return sb.ToString();
    }

    #region Printing

    private static void Print(JSONObject o, StringBuilder sb)
    {
        switch (o == null ? Type.NULL : o.type)
        {
            case Type.STRING:
                Quote(o.str ?? "", sb);
                break;
            case Type.INT:
                sb.Append(o.iVal.ToString(CultureInfo.InvariantCulture));
                break;
            case Type.DECIMAL:
                // -0 prints as 0 (it would read back as the int 0); NaN and infinities have no JSON form.
                if (double.IsNaN(o.n) || double.IsInfinity(o.n))
                {
                    sb.Append("null");
                }
                else
                {
                    sb.Append(o.n == 0 ? "0" : o.n.ToString("R", CultureInfo.InvariantCulture));
                }
                break;
            case Type.BOOL:
                sb.Append(o.b ? "true" : "false");
                break;
            case Type.OBJECT:
                sb.Append('{');
                for (int i = 0; i < o.list.Count; i++)
                {
                    if (i > 0)
                    {
                        sb.Append(',');
                    }
                    Quote(o.keys[i], sb);
                    sb.Append(':');
                    Print(o.list[i], sb);
                }
                sb.Append('}');
                break;
            case Type.ARRAY:
                sb.Append('[');
                for (int i = 0; i < o.list.Count; i++)
                {
                    if (i > 0)
                    {
                        sb.Append(',');
                    }
                    Print(o.list[i], sb);
                }
                sb.Append(']');
                break;
            default:
                sb.Append("null");
                break;
        }
    }

    private static void Quote(string s, StringBuilder sb)
    {
        sb.Append('"');
        foreach (char c in s)
        {
            switch (c)
            {
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                case '\b': sb.Append("\\b"); break;
                case '\f': sb.Append("\\f"); break;
                default:
                    if (c < ' ')
                    {
                        sb.Append("\\u").Append(((int)c).ToString("x4"));
                    }
                    else
                    {
                        sb.Append(c);
                    }
                    break;
            }
        }
        sb.Append('"');
    }

    #endregion

    #region Parsing

    private static JSONObject MakeString(string s)
    {
        return s == null ? new JSONObject() : new JSONObject(Type.STRING) { str = s };
    }

    // The char at p, or '\0' past the end ('\0' is never valid where it is looked at).
    private static char At(string s, int p)
    {
        return p < s.Length ? s[p] : '\0';
    }

    private static int Space(string s, int p)
    {
        while (At(s, p) == ' ' || At(s, p) == '\t' || At(s, p) == '\n' || At(s, p) == '\r')
        {
            p++;
        }
        return p;
    }

    private static int Expect(string s, int p, string word)
    {
        if (string.CompareOrdinal(s, p, word, 0, word.Length) != 0)
        {
            throw new FormatException();
        }
        return p + word.Length;
    }

    private static int Digits(string s, int p)
    {
        if (!char.IsAsciiDigit(At(s, p)))
        {
            throw new FormatException();
        }
        while (char.IsAsciiDigit(At(s, p)))
        {
            p++;
        }
        return p;
    }

    // Reads one value at p into this object; returns the position after it.
    private int Read(string s, int p)
    {
        char c = At(s, p);
        if (c == '{' || c == '[')
        {
            type = c == '{' ? Type.OBJECT : Type.ARRAY;
            char close = c == '{' ? '}' : ']';
            p = Space(s, p + 1);
            if (At(s, p) == close)
            {
                return p + 1;
            }
            while (true)
            {
                if (type == Type.OBJECT)
                {
                    if (At(s, p) != '"')
                    {
                        throw new FormatException();
                    }
                    StringBuilder key = new StringBuilder();
                    p = Space(s, ReadString(s, p, key));
                    keys.Add(key.ToString());
                    p = Space(s, Expect(s, p, ":"));
                }
                JSONObject item = new JSONObject();
                p = Space(s, item.Read(s, p));
                list.Add(item);
                if (At(s, p) == close)
                {
                    return p + 1;
                }
                p = Space(s, Expect(s, p, ","));
            }
        }
        if (c == '"')
        {
            StringBuilder sb = new StringBuilder();
            p = ReadString(s, p, sb);
            type = Type.STRING;
            str = sb.ToString();
            return p;
        }
        if (c == 't' || c == 'f')
        {
            type = Type.BOOL;
            b = c == 't';
            return Expect(s, p, b ? "true" : "false");
        }
        if (c == 'n')
        {
            return Expect(s, p, "null");
        }
        // Number: -?(0|[1-9][0-9]*)(.[0-9]+)?([eE][+-]?[0-9]+)?
        int start = p;
        if (c == '-')
        {
            p++;
        }
        p = At(s, p) == '0' ? p + 1 : Digits(s, p);
        bool whole = true;
        if (At(s, p) == '.')
        {
            whole = false;
            p = Digits(s, p + 1);
        }
        if (At(s, p) == 'e' || At(s, p) == 'E')
        {
            whole = false;
            p++;
            if (At(s, p) == '+' || At(s, p) == '-')
            {
                p++;
            }
            p = Digits(s, p);
        }
        string text = s.Substring(start, p - start);
        // A whole number that fits an int is INT; any other number is DECIMAL.
        if (whole && int.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out iVal))
        {
            type = Type.INT;
            n = iVal;
        }
        else
        {
            type = Type.DECIMAL;
            n = double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
        return p;
    }

    // Reads the quoted string at p (which is '"') into sb; returns the position after the closing quote.
    private static int ReadString(string s, int p, StringBuilder sb)
    {
        p++;
        while (true)
        {
            char c = At(s, p++);
            if (c == '"')
            {
                return p;
            }
            if (c < ' ')
            {
                throw new FormatException();
            }
            if (c != '\\')
            {
                sb.Append(c);
                continue;
            }
            c = At(s, p++);
            switch (c)
            {
                case '"': case '\\': case '/': sb.Append(c); break;
                case 'n': sb.Append('\n'); break;
                case 'r': sb.Append('\r'); break;
                case 't': sb.Append('\t'); break;
                case 'b': sb.Append('\b'); break;
                case 'f': sb.Append('\f'); break;
                case 'u':
                    if (p + 4 > s.Length || !int.TryParse(s.AsSpan(p, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out int code))
                    {
                        throw new FormatException();
                    }
                    sb.Append((char)code);
                    p += 4;
                    break;
                default:
                    throw new FormatException();
            }
        }
    }

    #endregion
}
