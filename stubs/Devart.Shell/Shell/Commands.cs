// Stand-in for the shell framework's commands and command bars: commands by name and group,
// handlers registered by command targets, and bars (menus, toolbar) whose items are placed by
// position.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Devart.Shell
{
	public enum CommandStatus
	{
		NotSupported,
		Supported
	}

	public enum CommandBehaviour
	{
		Default,
		ToolWindow
	}

	public interface ICommand
	{
		string Name { get; }
		string Group { get; }
		string Text { get; }
		string ToolTip { get; }
		bool Visible { get; set; }
		bool Enabled { get; set; }
	}

	public delegate void CommandHandler(ICommand command, ref CommandStatus status, object instance);

	public interface ICommandService
	{
		ICommand FindCommand(string name, string group);
		void RegisterCommandGroup(string group, Guid owner);
		ICommand AddCommand(string name, string group, string menuGroup, string text, string toolTip, int imageIndex, CommandBehaviour behaviour = CommandBehaviour.Default);
		void RegisterHandlers(string name, string group, CommandHandler invoke, CommandHandler update);

		/// <summary>
		/// Runs the command's update handler, then, when it left the command enabled, its invoke
		/// handler; false when no handler took the command.
		/// </summary>
		bool InvokeCommand(string name, string group, object instance);

		/// <summary>
		/// Lets the update handler set the command's state; a command without handlers is disabled.
		/// </summary>
		void UpdateCommand(ICommand command);

		IEnumerable<ICommand> GetMenuGroupCommands(string menuGroup, string group);
	}

	/// <summary>
	/// Base of the classes that handle commands.
	/// </summary>
	public abstract class CommandTargetHelper
	{
		protected void RegisterCommandHandlers(string name, string group, CommandHandler invoke, CommandHandler update)
		{
			ServiceManager.Commands.RegisterHandlers(name, group, invoke, update);
		}
	}

	internal sealed class Command : ICommand
	{
		public string Name { get; set; }
		public string Group { get; set; }
		public string MenuGroup { get; set; }
		public string Text { get; set; }
		public string ToolTip { get; set; }
		public CommandBehaviour Behaviour { get; set; }
		public bool Visible { get; set; } = true;
		public bool Enabled { get; set; }
		public bool Added;
		public CommandHandler Invoke;
		public CommandHandler Update;
	}

	internal sealed class CommandService : ICommandService
	{
		private readonly List<Command> commands = new List<Command>();

		/// <summary>
		/// Only a command that was added; one that has handlers only is not found.
		/// </summary>
		public ICommand FindCommand(string name, string group)
		{
			Command command = Find(name, group);
			return command != null && command.Added ? command : null;
		}

		private Command Find(string name, string group)
		{
			return commands.FirstOrDefault(c => c.Name == name && c.Group == group);
		}

		/// <summary>
		/// Accepted; nothing here asks a group's owner.
		/// </summary>
		public void RegisterCommandGroup(string group, Guid owner)
		{
		}

		public ICommand AddCommand(string name, string group, string menuGroup, string text, string toolTip, int imageIndex, CommandBehaviour behaviour = CommandBehaviour.Default)
		{
			Command command = Find(name, group);
			if (command == null)
			{
				command = new Command { Name = name, Group = group };
				commands.Add(command);
			}
			command.Added = true;
			command.MenuGroup = menuGroup;
			command.Text = text;
			command.ToolTip = toolTip;
			command.Behaviour = behaviour;
			return command;
		}

		/// <summary>
		/// Handlers may come before the command is added; the command then takes its texts later.
		/// </summary>
		public void RegisterHandlers(string name, string group, CommandHandler invoke, CommandHandler update)
		{
			Command command = Find(name, group);
			if (command == null)
			{
				command = new Command { Name = name, Group = group, Text = name };
				commands.Add(command);
			}
			command.Invoke = invoke;
			command.Update = update;
		}

		public void UpdateCommand(ICommand command)
		{
			Command c = (Command)command;
			c.Enabled = false;
			if (c.Invoke == null)
				return;
			if (c.Update == null)
			{
				c.Enabled = true;
				return;
			}
			CommandStatus status = CommandStatus.NotSupported;
			c.Update(c, ref status, null);
			if (status != CommandStatus.Supported)
				c.Enabled = false;
		}

		public bool InvokeCommand(string name, string group, object instance)
		{
			Command command = Find(name, group);
			if (command == null)
				return false;
			UpdateCommand(command);
			if (!command.Enabled)
				return false;
			CommandStatus status = CommandStatus.NotSupported;
			command.Invoke(command, ref status, instance);
			return status == CommandStatus.Supported;
		}

		public IEnumerable<ICommand> GetMenuGroupCommands(string menuGroup, string group)
		{
			return commands.Where(c => c.Group == group && c.MenuGroup == menuGroup && c.Behaviour != CommandBehaviour.ToolWindow).ToArray();
		}
	}

	public enum CommandBarControlType
	{
		Button,
		MenuGroup
	}

	[Flags]
	public enum CommandBarItemFlags
	{
		None = 0,
		BeginGroup = 1
	}

	/// <summary>
	/// One item of a bar: a single command (Button) or the commands of a menu group.
	/// </summary>
	public sealed class CommandBarControl
	{
		public CommandBarControlType Type { get; internal set; }
		public string Name { get; internal set; }
		public string Group { get; internal set; }
		public int Position { get; internal set; }
		public CommandBarItemFlags Flags { get; internal set; }
	}

	public interface ICommandBarService
	{
		void AddBarControl(CommandBarControlType type, string name, string group, string parentBar, int position, CommandBarItemFlags? flags);

		/// <summary>
		/// The bar's items ordered by position.
		/// </summary>
		IList<CommandBarControl> GetBarControls(string bar);

		/// <summary>
		/// The commands one item shows, in order.
		/// </summary>
		IEnumerable<ICommand> GetCommands(CommandBarControl control);
	}

	internal sealed class CommandBarService : ICommandBarService
	{
		private readonly Dictionary<string, List<CommandBarControl>> bars = new Dictionary<string, List<CommandBarControl>>();

		public void AddBarControl(CommandBarControlType type, string name, string group, string parentBar, int position, CommandBarItemFlags? flags)
		{
			List<CommandBarControl> bar;
			if (!bars.TryGetValue(parentBar, out bar))
				bars[parentBar] = bar = new List<CommandBarControl>();
			bar.Add(new CommandBarControl { Type = type, Name = name, Group = group, Position = position, Flags = flags ?? CommandBarItemFlags.None });
		}

		public IList<CommandBarControl> GetBarControls(string bar)
		{
			List<CommandBarControl> controls;
			if (!bars.TryGetValue(bar, out controls))
				return new CommandBarControl[0];
			return controls.OrderBy(c => c.Position).ToList();
		}

		public IEnumerable<ICommand> GetCommands(CommandBarControl control)
		{
			if (control.Type == CommandBarControlType.MenuGroup)
				return ServiceManager.Commands.GetMenuGroupCommands(control.Name, control.Group);
			ICommand command = ServiceManager.Commands.FindCommand(control.Name, control.Group);
			return command == null ? new ICommand[0] : new[] { command };
		}
	}
}
