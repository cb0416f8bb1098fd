namespace CaltaTor.FlashProgrammer.CommandLine
{
    /// <summary>
    /// One option of the command line: "-name" followed by its positional parameters.
    /// </summary>
    public class CommandLineOption
    {
        internal CommandLineOption(string name, string description, string helpName)
        {
            Name = name;
            Description = description ?? "";
            HelpName = string.IsNullOrEmpty(helpName) ? name : helpName;
        }

        public string Name { get; }
        public string Description { get; }
        public string HelpName { get; }
        internal List<string> Parameters { get; } = new List<string>();
        internal List<string> Aliases { get; } = new List<string>();
        internal List<string> ExclusiveNames { get; } = new List<string>();
        internal bool IsMultiple { get; private set; }
        /// <summary>Bare arguments (not after an option) are taken as this option.</summary>
        internal bool TakesBareArguments { get; private set; }

        /// <summary>Adds a positional parameter (its placeholder is shown in the help).</summary>
        public CommandLineOption Param(string placeholder)
        {
            Parameters.Add(placeholder);
            return this;
        }

        /// <summary>Adds another name; "" makes bare arguments count as this option.</summary>
        public CommandLineOption Alias(string name)
        {
            if (string.IsNullOrEmpty(name))
                TakesBareArguments = true;
            else
                Aliases.Add(name);
            return this;
        }

        /// <summary>The option may be given more than once.</summary>
        public CommandLineOption Multiple()
        {
            IsMultiple = true;
            return this;
        }

        /// <summary>The option may not be given together with the other one.</summary>
        public CommandLineOption Exclusive(string other)
        {
            ExclusiveNames.Add(other);
            return this;
        }
    }

    /// <summary>
    /// A group of options, in the order they are shown in the help.
    /// </summary>
    public class CommandLineCategory
    {
        internal List<CommandLineOption> Options { get; } = new List<CommandLineOption>();

        /// <summary>
        /// Declares an option. Without a description it is accepted but not shown in the help;
        /// helpName is shown instead of the name.
        /// </summary>
        public CommandLineOption Add(string name, string description = "", string helpName = "")
        {
            var option = new CommandLineOption(name, description, helpName);
            Options.Add(option);
            return option;
        }

        /// <summary>Gives an option declared earlier a short name.</summary>
        public void SetAliasName(string longName, string shortName)
        {
            var option = Options.FirstOrDefault(s => string.Equals(s.Name, longName, StringComparison.OrdinalIgnoreCase))
                         ?? throw new ArgumentException($"Unknown option: -{longName}");
            option.Aliases.Add(shortName);
        }
    }

    /// <summary>
    /// Parser of the command line: options are "-name" (case-insensitive) with a fixed number of
    /// parameters each. Errors are thrown as ArgumentException with a message for the user.
    /// </summary>
    public class CommandLineParser
    {
        private readonly List<string> _helpNames = new List<string>();
        private readonly List<string> _versionNames = new List<string>();
        private readonly List<string> _globalNames = new List<string>();

        /// <summary>Parameters of each option given, one entry per occurrence, by option name.</summary>
        private readonly Dictionary<string, List<string[]>> _specified =
            new Dictionary<string, List<string[]>>(StringComparer.OrdinalIgnoreCase);

        public string Title { get; set; } = "";
        public string Version { get; set; } = "";

        public CommandLineCategory MainCategory { get; } = new CommandLineCategory();

        public void AddHelpOptions(params string[] names) => _helpNames.AddRange(names);

        public void AddVersionOptions(params string[] names) => _versionNames.AddRange(names);

        public void AddGlobalOptions(params string[] names) => _globalNames.AddRange(names);

        public void Parse(string[] args)
        {
            _specified.Clear();
            for (var i = 0; i < args.Length; i++)
            {
                var arg = args[i];
                if (!arg.StartsWith("-") || arg.Length == 1)
                {
                    var bare = MainCategory.Options.FirstOrDefault(s => s.TakesBareArguments)
                               ?? throw new ArgumentException($"Unknown argument: {arg}");
                    AddOccurrence(bare, new[] { arg });
                    continue;
                }

                var name = arg.Substring(1);
                if (IsAnyName(name, _helpNames) || IsAnyName(name, _versionNames) || IsAnyName(name, _globalNames))
                {
                    AddOccurrence(name, Array.Empty<string>());
                    continue;
                }

                var option = FindOption(name) ?? throw new ArgumentException($"Unknown option: {arg}");
                var count = option.Parameters.Count;
                if (i + count >= args.Length)
                    throw new ArgumentException($"Missing parameter: -{option.Name} {string.Join(" ", option.Parameters)}");

                var parameters = args.Skip(i + 1).Take(count).ToArray();
                i += count;
                if (!option.IsMultiple && _specified.ContainsKey(option.Name))
                    throw new ArgumentException($"Option specified more than once: -{option.Name}");
                AddOccurrence(option, parameters);
            }

            foreach (var option in MainCategory.Options.Where(s => _specified.ContainsKey(s.Name)))
            {
                foreach (var other in option.ExclusiveNames.Where(s => _specified.ContainsKey(s)))
                    throw new ArgumentException($"Options cannot be used together: -{option.Name}, -{other}");
            }
        }

        public bool SpecifiedVersionOption() => _versionNames.Any(s => _specified.ContainsKey(s));

        public bool SpecifiedHelpOption() => _helpNames.Any(s => _specified.ContainsKey(s));

        public void ShowTitle()
        {
            Terminal.WriteLine($"{Title} {Version}");
        }

        /// <summary>Prints the usage and every option that has a description.</summary>
        public void ShowUsage()
        {
            var bare = MainCategory.Options.FirstOrDefault(s => s.TakesBareArguments);
            var program = typeof(CommandLineParser).Assembly.GetName().Name;
            Terminal.WriteLine();
            Terminal.WriteLine($"Usage: {program} [options]{(bare != null ? $" [{string.Join(" ", bare.Parameters)} ...]" : "")}");
            Terminal.WriteLine();
            Terminal.WriteLine("Options:");

            var lines = new List<(string, string)>
            {
                (string.Join(", ", _helpNames.Select(s => "-" + s)), "Show this help"),
                (string.Join(", ", _versionNames.Select(s => "-" + s)), "Show version"),
            };
            lines.AddRange(_globalNames.Select(s => ("-" + s, s == "nologo" ? "Do not show the title" : "")));
            foreach (var option in MainCategory.Options.Where(s => !string.IsNullOrEmpty(s.Description)))
            {
                var names = option.Aliases.Select(s => "-" + s).Append("-" + option.HelpName);
                lines.Add(($"{string.Join(", ", names)} {string.Join(" ", option.Parameters)}".TrimEnd(), option.Description));
            }

            foreach (var (usage, description) in lines.Where(s => s.Item2.Length > 0))
            {
                Terminal.WriteLine(usage.Length < 38 ? $"  {usage,-38}{description}" : $"  {usage}{Environment.NewLine}  {"",-38}{description}");
            }
        }

        public bool SpecifiedOption(string name) => _specified.ContainsKey(name);

        /// <summary>The parameter of an option that must be given.</summary>
        public string ReadSingleOptionParameter(string name)
        {
            if (!_specified.TryGetValue(name, out var list))
                throw new ArgumentException(Messages.Cli.RequiredOption(name));
            return list[0].FirstOrDefault() ?? "";
        }

        /// <summary>The value named by the parameter of an option that must be given.</summary>
        public T ReadSingleOptionParameter<T>(string name, IReadOnlyDictionary<string, T> names)
        {
            return ParameterConverter.ToEnum(ReadSingleOptionParameter(name), names);
        }

        /// <summary>The parameter of an option, or defaultValue when the option is not given.</summary>
        public string ReadSingleOptionParameterOrDefault(string name, string defaultValue = "")
        {
            return _specified.ContainsKey(name) ? ReadSingleOptionParameter(name) : defaultValue;
        }

        /// <summary>The value named by the parameter of an option, or defaultValue when not given.</summary>
        public T ReadSingleOptionParameterOrDefault<T>(string name, IReadOnlyDictionary<string, T> names, T defaultValue)
        {
            return _specified.ContainsKey(name) ? ReadSingleOptionParameter(name, names) : defaultValue;
        }

        /// <summary>The parameters of each occurrence of an option (none when it is not given).</summary>
        public IEnumerable<string[]> ReadOptionParameters(string name)
        {
            return _specified.TryGetValue(name, out var list) ? list : Enumerable.Empty<string[]>();
        }

        private CommandLineOption FindOption(string name)
        {
            return MainCategory.Options.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase) ||
                                                            s.Aliases.Any(a => string.Equals(a, name, StringComparison.OrdinalIgnoreCase)));
        }

        private static bool IsAnyName(string name, IEnumerable<string> names)
        {
            return names.Any(s => string.Equals(s, name, StringComparison.OrdinalIgnoreCase));
        }

        private void AddOccurrence(CommandLineOption option, string[] parameters) => AddOccurrence(option.Name, parameters);

        private void AddOccurrence(string name, string[] parameters)
        {
            if (!_specified.TryGetValue(name, out var list))
                _specified[name] = list = new List<string[]>();
            list.Add(parameters);
        }
    }
}
