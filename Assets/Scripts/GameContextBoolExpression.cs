using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

/// <summary>
/// A condition over GameContext values, such as "overtake_car >= 30 && die_times < 3": each term
/// compares a value with a number (&gt;=, &lt;=, &gt;, &lt;, ==, !=); terms are joined by &amp;&amp;, which binds
/// first, and ||. A true/false value counts as 1/0.
/// </summary>
public class GameContextBoolExpression
{
    private static readonly Regex term = new Regex(@"^\s*(\w+)\s*(>=|<=|==|!=|>|<)\s*(-?[\d.]+)\s*$");

    private readonly string condition;
    private readonly List<List<Match>> groups = new List<List<Match>>();
    private readonly HashSet<string> keys = new HashSet<string>();
    private Action<string, string> listeners;

    private GameContextBoolExpression(string condition)
    {
        this.condition = condition;
        foreach (string group in condition.Split(new[] { "||" }, StringSplitOptions.None))
        {
            List<Match> terms = new List<Match>();
            foreach (string text in group.Split(new[] { "&&" }, StringSplitOptions.None))
            {
                Match match = term.Match(text);
                if (!match.Success) throw new FormatException(string.Format("bad condition term \"{0}\" in \"{1}\"", text, condition));
                terms.Add(match);
                keys.Add(match.Groups[1].Value);
            }
            groups.Add(terms);
        }
    }

    public static GameContextBoolExpression Get(string condition)
    {
        return new GameContextBoolExpression(condition);
    }

    /// <summary>
    /// Each time a value the condition reads changes and the condition is then true, calls the
    /// listener with that value's key and the condition text.
    /// </summary>
    public void StartListening(Action<string, string> listener)
    {
        listeners += listener;
        GameContext.Instance.Changed -= OnChanged;
        GameContext.Instance.Changed += OnChanged;
    }

    /// <summary>
    /// Stops the listener, or every listener when it is null.
    /// </summary>
    public void StopListening(Action<string, string> listener)
    {
        listeners = listener == null ? null : listeners - listener;
        if (listeners == null) GameContext.Instance.Changed -= OnChanged;
    }

    private void OnChanged(string key)
    {
        if (listeners != null && keys.Contains(key) && IsTrue()) listeners(key, condition);
    }

    private bool IsTrue()
    {
        foreach (List<Match> terms in groups)
        {
            bool all = true;
            foreach (Match match in terms) all &= Compare(Value(match.Groups[1].Value), match.Groups[2].Value, double.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture));
            if (all) return true;
        }
        return false;
    }

    private static double Value(string key)
    {
        string text = GameContext.Instance.GetKvPref<string>(key);
        double number;
        bool flag;
        if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return number;
        return bool.TryParse(text, out flag) && flag ? 1 : 0;
    }

    private static bool Compare(double value, string op, double number)
    {
        switch (op)
        {
            case ">=": return value >= number;
            case "<=": return value <= number;
            case ">": return value > number;
            case "<": return value < number;
            case "==": return value == number;
            default: return value != number;
        }
    }
}
