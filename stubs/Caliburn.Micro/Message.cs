// Stand-in for Caliburn.Micro's WPF framework (not served by the package registry), written for
// this project's callers and views.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;

namespace Caliburn.Micro
{
    /// <summary>
    /// cal:Message.Attach="[Event Click] = [Action Name(args)]". Arguments: 'text', $dataContext and
    /// $eventArgs, each optionally followed by a property path ($dataContext.Letter). When the event
    /// fires, the method is called on the nearest DataContext up the tree (from the element itself)
    /// that has a method of that name taking that many arguments.
    /// </summary>
    public static class Message
    {
        public static readonly DependencyProperty AttachProperty =
            DependencyProperty.RegisterAttached("Attach", typeof(string), typeof(Message), new PropertyMetadata(null, OnAttachChanged));

        private static readonly Regex EventAndAction = new Regex(
            @"^\[\s*Event\s+(?<event>\w+)\s*\]\s*=\s*\[\s*Action\s+(?<action>.+)\]$", RegexOptions.Singleline | RegexOptions.IgnoreCase);

        private static readonly Regex NameAndArguments = new Regex(
            @"^(?<name>\w+)\s*(\((?<args>.*)\))?\s*$", RegexOptions.Singleline);

        public static void SetAttach(DependencyObject d, string value)
        {
            d.SetValue(AttachProperty, value);
        }

        private static void OnAttachChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var trigger = Parse(d, ((string)e.NewValue).Trim());
            if (trigger != null)
            {
                trigger.Attach();
            }
        }

        private static ActionTrigger Parse(DependencyObject source, string text)
        {
            var full = EventAndAction.Match(text);
            // This stub attaches only the full [Event X] = [Action Y] form. A bare method name, or
            // several messages joined by ';', fails here and is only logged. Caliburn.Micro
            // instead takes a bare name as an action on the element's default event, and attaches
            // each message.
            var action = full.Success ? NameAndArguments.Match(full.Groups["action"].Value.Trim()) : Match.Empty;
            if (!action.Success)
            {
                LogManager.GetLog(typeof(Message)).Warn("Can't read the message '{0}'.", text);
                return null;
            }

            var arguments = action.Groups["args"].Value.Trim().Length == 0
                ? new string[0]
                : Split(action.Groups["args"].Value, ',').ToArray();
            return new ActionTrigger(source, full.Groups["event"].Value, action.Groups["name"].Value, arguments);
        }

        /// <summary>Splits at the separator outside 'quotes'; parts are trimmed, empty ones dropped.</summary>
        private static IEnumerable<string> Split(string text, char separator)
        {
            var part = new StringBuilder();
            var quoted = false;
            foreach (var c in text + separator)
            {
                if (c == '\'')
                {
                    quoted = !quoted;
                }

                if (c == separator && !quoted)
                {
                    var trimmed = part.ToString().Trim();
                    if (trimmed.Length > 0)
                    {
                        yield return trimmed;
                    }

                    part.Clear();
                }
                else
                {
                    part.Append(c);
                }
            }
        }

        internal static void Execute(DependencyObject source, string methodName, string[] arguments, EventArgs eventArgs)
        {
            object checkedContext = null;
            for (var node = source; node != null; node = Parent(node))
            {
                var context = DataContextOf(node);
                if (context == null || ReferenceEquals(context, checkedContext))
                {
                    continue;
                }

                checkedContext = context;
                // No Can<Name> guard is consulted here, so the element stays enabled and the
                // method always runs. Caliburn.Micro checks such a guard before invoking and sets
                // the element's availability from it.
                var method = ActionInvoker.FindMethod(context.GetType(), methodName, arguments.Length);
                if (method != null)
                {
                    var values = arguments.Select(x => Evaluate(x, source, eventArgs)).ToArray();
                    ActionInvoker.Invoke(context, method, values);
                    return;
                }
            }

            LogManager.GetLog(typeof(Message)).Warn("No method {0} taking {1} argument(s) on any DataContext above {2}.", methodName, arguments.Length, source);
        }

        private static object Evaluate(string argument, DependencyObject source, EventArgs eventArgs)
        {
            if (argument.Length >= 2 && argument[0] == '\'' && argument[argument.Length - 1] == '\'')
            {
                return argument.Substring(1, argument.Length - 2);
            }

            // $dataContext or $eventArgs, then the property path.
            var path = argument.Substring(1).Split('.');
            // In this stub, any argument that is neither quoted text nor $dataContext is read as
            // $eventArgs. Caliburn.Micro also resolves $source, $view and the names of elements in
            // the view.
            var value = path[0].Equals("dataContext", StringComparison.OrdinalIgnoreCase) ? DataContextOf(source) : eventArgs;
            foreach (var name in path.Skip(1))
            {
                if (value == null)
                {
                    break;
                }

                var property = ActionInvoker.FindProperty(value.GetType(), name);
                if (property == null)
                {
                    LogManager.GetLog(typeof(Message)).Warn("{0} has no property {1} (in {2}).", value.GetType().Name, name, argument);
                    return null;
                }

                value = property.GetValue(value, null);
            }

            return value;
        }

        private static object DataContextOf(DependencyObject node)
        {
            var element = node as FrameworkElement;
            return element == null ? null : element.DataContext;
        }

        private static DependencyObject Parent(DependencyObject node)
        {
            var parent = node is Visual ? VisualTreeHelper.GetParent(node) : null;
            if (parent == null)
            {
                parent = LogicalTreeHelper.GetParent(node);
            }

            var element = node as FrameworkElement;
            if (parent == null && element != null)
            {
                parent = element.TemplatedParent;
            }

            return parent;
        }

        /// <summary>One [Event] = [Action] pair, subscribed to the element's CLR event.</summary>
        private sealed class ActionTrigger
        {
            private static readonly MethodInfo OnEventMethod = typeof(ActionTrigger).GetMethod("OnEvent");
            private readonly DependencyObject source;
            private readonly string eventName;
            private readonly string methodName;
            private readonly string[] arguments;

            public ActionTrigger(DependencyObject source, string eventName, string methodName, string[] arguments)
            {
                this.source = source;
                this.eventName = eventName;
                this.methodName = methodName;
                this.arguments = arguments;
            }

            public void Attach()
            {
                var eventInfo = source.GetType().GetEvent(eventName);
                var handler = eventInfo == null ? null : Delegate.CreateDelegate(eventInfo.EventHandlerType, this, OnEventMethod, false);
                if (handler == null)
                {
                    LogManager.GetLog(typeof(Message)).Warn("{0} has no event {1} with (sender, EventArgs) handlers for action {2}.", source.GetType().Name, eventName, methodName);
                    return;
                }

                eventInfo.AddEventHandler(source, handler);
            }

            public void OnEvent(object sender, EventArgs e)
            {
                Execute(source, methodName, arguments, e);
            }
        }
    }
}
