// Stand-in for the Android device's display: the current screen written as text, and finding views on it by id name or text.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content.Res;
using Android.Support.V4.View;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace DradaTra.Device
{
    public sealed partial class Phone
    {
        /// <summary>
        /// The current screen: "== Activity - title", each visible view as "[id] Kind text/state"
        /// indented by depth (list items numbered), the options menu, an open dialog, then the
        /// toasts, notes and errors since the last input and the notifications.
        /// </summary>
        public string Screen()
        {
            var text = new StringBuilder();
            var top = _stack.LastOrDefault();
            if (top == null)
            {
                text.AppendLine("(app closed)");
            }
            else if (top.Outside)
            {
                text.AppendLine("== outside app: " + top.Intent.Action + " (answer with: pick <file>, or back)");
            }
            else
            {
                var activity = top.Activity;
                var title = (activity as Android.Support.V7.App.AppCompatActivity)?.SupportActionBar.Title ?? activity.Title;
                text.AppendLine("== " + activity.GetType().Name.Split('`')[0] + (string.IsNullOrEmpty(title) ? string.Empty : " - " + title));
                foreach (var line in ChildLines(activity.Window.DecorView))
                {
                    text.AppendLine(line);
                }
                var menu = activity.OptionsMenu;
                var items = Enumerable.Range(0, menu?.Size() ?? 0).Select(i => menu.GetItem(i)).Where(i => i.IsVisible).ToList();
                if (items.Count > 0)
                {
                    text.AppendLine("-- menu: " + string.Join(", ", items.Select(i => "[" + IdName(i.ItemId) + "] " + i.Title)));
                }
                foreach (var item in ExpandedItems())
                {
                    text.AppendLine("-- open: [" + IdName(item.ItemId) + "] " + Describe(item.ActionView));
                }
            }
            var dialog = Dialog;
            if (dialog != null)
            {
                var alert = dialog as AlertDialog;
                var buttons = new[] { DialogButtonType.Positive, DialogButtonType.Negative, DialogButtonType.Neutral }
                    .Select(b => alert?.GetButtonText(b)).Where(b => b != null).Select(b => " [" + b + "]");
                text.AppendLine("-- " + (dialog is ProgressDialog ? "progress" : "dialog") + ": " + dialog.Title
                    + (string.IsNullOrEmpty(alert?.Message) ? string.Empty : " / " + alert.Message.Replace("\n", " ")) + string.Concat(buttons));
                var choices = alert?.Items ?? new string[0];
                for (var i = 0; i < choices.Length; i++)
                {
                    text.AppendLine("   " + (i + 1) + ". " + choices[i] + (i == alert.CheckedItem ? " (checked)" : string.Empty));
                }
                foreach (var line in (alert?.View != null ? Lines(alert.View) : ChildLines(dialog.Window.DecorView)))
                {
                    text.AppendLine("   " + line);
                }
            }
            foreach (var note in _notes)
            {
                text.AppendLine("-- " + note);
            }
            foreach (var notification in _notifications.Values)
            {
                text.AppendLine("-- notification: " + notification.ContentTitle + ": " + notification.ContentText);
            }
            return text.ToString();
        }

        /// <summary>The view's own line (if any), then its children's lines indented under it.</summary>
        private static IEnumerable<string> Lines(View view)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
            {
                yield break;
            }
            var head = Describe(view);
            if (head != null)
            {
                yield return head;
            }
            foreach (var line in ChildLines(view))
            {
                yield return head == null ? line : "  " + line;
            }
        }

        private static IEnumerable<string> ChildLines(View view)
        {
            if (!(view is ViewGroup group) || view is Android.Support.V7.Widget.SearchView)
            {
                yield break;
            }
            if (group is ViewPager pager)
            {
                foreach (var line in Lines(pager.CurrentView))
                {
                    yield return line;
                }
                yield break;
            }
            var list = IsList(group);
            var n = 0;
            foreach (var child in Children(group).Where(c => c.Visibility == ViewStates.Visible))
            {
                var lines = Lines(child).ToList();
                if (!list)
                {
                    foreach (var line in lines)
                    {
                        yield return line;
                    }
                    continue;
                }
                n++;
                yield return n + ". " + (lines.Count > 0 ? lines[0] : "(empty)");
                foreach (var line in lines.Skip(1))
                {
                    yield return "   " + line;
                }
            }
        }

        /// <summary>One line for the view, or null for plain containers and blank views.</summary>
        private static string Describe(View view)
        {
            var id = view.Id != -1 && view.Id != 0 ? "[" + IdName(view.Id) + "] " : string.Empty;
            var kind = view.GetType().Name.Split('`')[0];
            string detail;
            switch (view)
            {
                case Android.Support.V7.Widget.SearchView search:
                    detail = Quote(search.Query);
                    break;
                case CompoundButton check:
                    detail = (string.IsNullOrEmpty(check.Text) ? string.Empty : Quote(check.Text) + " ") + (check.Checked ? "on" : "off");
                    break;
                case EditText edit:
                    detail = string.IsNullOrEmpty(edit.Text) && !string.IsNullOrEmpty(edit.Hint) ? "(hint: " + edit.Hint + ")" : Quote(edit.Text);
                    break;
                case TextView label:
                    if (string.IsNullOrEmpty(label.Text) && id.Length == 0)
                    {
                        return null;
                    }
                    detail = Quote(label.Text);
                    break;
                case ImageView image:
                    var url = view.GetType().GetProperty("ImageUrl")?.GetValue(view) as string;
                    detail = (!string.IsNullOrEmpty(url) ? "(image: " + url + ")" : image.Drawable != null ? "(image)" : "(no image)")
                        + (view is ICheckable checkable ? (checkable.Checked ? " on" : " off") : string.Empty);
                    break;
                case WebView web:
                    detail = web.Url ?? "(blank)";
                    break;
                case ViewPager pager:
                    var count = pager.Adapter?.Count ?? 0;
                    detail = count == 0 ? "(no pages)" : "page " + (pager.CurrentItem + 1) + "/" + count + " " + Quote(pager.Adapter.GetPageTitle(pager.CurrentItem) ?? string.Empty);
                    break;
                case Android.Support.V4.Widget.SwipeRefreshLayout refresh:
                    detail = refresh.Refreshing ? "(refreshing)" : "(pull to refresh: tap it)";
                    break;
                case ProgressBar progress:
                    detail = progress.Indeterminate ? "(busy)" : progress.Progress + "/" + progress.Max;
                    break;
                case ViewGroup group:
                    if (!IsList(group))
                    {
                        return null;
                    }
                    detail = "(" + Children(group).Count(c => c.Visibility == ViewStates.Visible) + " items)";
                    break;
                default:
                    if (id.Length == 0)
                    {
                        return null;
                    }
                    detail = string.Empty;
                    break;
            }
            return (id + kind + " " + detail).TrimEnd() + (view.Enabled ? string.Empty : " (disabled)");
        }

        private static string Quote(string text) => "\"" + (text ?? string.Empty).Replace("\n", " ") + "\"";

        /// <summary>A container that shows items from a source (ItemsSource or an adapter).</summary>
        private static bool IsList(ViewGroup group)
        {
            return !(group is ViewPager) && (group.GetType().GetProperty("ItemsSource") != null || group.GetType().GetProperty("Adapter") != null);
        }

        private static IEnumerable<View> Children(ViewGroup group) => Enumerable.Range(0, group.ChildCount).Select(group.GetChildAt);

        private static string IdName(int id) => ResourceTable.TryGetName(id, out _, out var name) ? name : "0x" + id.ToString("x");

        private static string Name(View view) => view.Id != -1 ? IdName(view.Id) : view.GetType().Name;

        /// <summary>A visible view of the open dialog, else of the top activity: by id name, then by text (exact, then contained), then by kind.</summary>
        private View FindView(string target)
        {
            var dialog = Dialog;
            var root = dialog != null ? ((dialog as AlertDialog)?.View ?? dialog.Window.DecorView) : Top?.Window.DecorView;
            var views = Visible(root).ToList();
            var actionView = dialog == null ? ExpandedItems().FirstOrDefault(i => Same(IdName(i.ItemId), target))?.ActionView : null;
            return actionView ?? views.FirstOrDefault(v => v.Id != -1 && Same(IdName(v.Id), target))
                ?? views.FirstOrDefault(v => Same(Text(v), target))
                ?? views.FirstOrDefault(v => Text(v)?.IndexOf(target, System.StringComparison.OrdinalIgnoreCase) >= 0)
                ?? views.FirstOrDefault(v => Same(v.GetType().Name, target));
        }

        private static string Text(View view) => view is TextView t && !string.IsNullOrEmpty(t.Text) ? t.Text : null;

        private static IEnumerable<View> Visible(View view)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
            {
                yield break;
            }
            yield return view;
            var children = view is ViewPager pager ? new[] { pager.CurrentView } : view is ViewGroup group ? Children(group) : Enumerable.Empty<View>();
            foreach (var child in children)
            {
                foreach (var v in Visible(child))
                {
                    yield return v;
                }
            }
        }
    }
}
