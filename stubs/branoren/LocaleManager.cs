// Stand-in for the maker's utility library (branoren): localized strings.
using System;
using System.Collections.Generic;
using System.IO;

namespace branoren {

// Reads Locale/<locale>.txt (lines "key=value", "#" comments, "\n" for a line break) from the
// output folder. A missing key returns the key itself.
public static class LocaleManager {
	private static readonly Dictionary<string, Dictionary<string, string>> _tables = new Dictionary<string, Dictionary<string, string>>();

	public static string locale { get; set; } = "_en-en";

	public static string getString(string key) {
		return table(locale).TryGetValue(key, out var value) ? value : key;
	}

	private static Dictionary<string, string> table(string code) {
		if (_tables.TryGetValue(code, out var table)) return table;
		_tables[code] = table = new Dictionary<string, string>();
		var file = find(code + ".txt");
		if (file == null) return table;
		foreach (var line in File.ReadAllLines(file)) {
			var i = line.IndexOf('=');
			if (i <= 0 || line.StartsWith("#")) continue;
			table[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim().Replace("\\n", "\n");
		}
		return table;
	}

	private static string find(string name) {
		foreach (var dir in new[] { AppContext.BaseDirectory, Path.GetDirectoryName(typeof(LocaleManager).Assembly.Location) }) {
			if (string.IsNullOrEmpty(dir)) continue;
			var path = Path.Combine(dir, "Locale", name);
			if (File.Exists(path)) return path;
		}
		return null;
	}
}
}
