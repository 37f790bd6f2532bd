// Stand-in for the phone's screen and touch: prints the page on top as plain text, numbers what
// the user can act on, and takes taps and typing from the terminal.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    public class Screen
    {
        readonly List<Action<string>> actions = new List<Action<string>>();
        readonly List<string> lines = new List<string>();

        public void Run()
        {
            Settle();
            while (true)
            {
                Console.WriteLine(Render());
                Console.Write("> ");
                var input = Console.ReadLine();
                if (input == null || input.Trim() == "quit")
                    return;
                try
                {
                    Act(input.Trim());
                }
                catch (Exception e)
                {
                    Console.WriteLine($"! {e.Message}");
                }
                Settle();
            }
        }

        /// <summary>
        /// Waits a moment for the app to settle, answering each alert that appears meanwhile.
        /// </summary>
        void Settle()
        {
            while (Phone.Dialogs.TryTake(out var dialog, 700))
                Answer(dialog);
        }

        void Answer(object dialog)
        {
            var buttons = new List<string>();
            var alert = dialog as AlertArguments;
            if (alert != null)
            {
                Console.WriteLine($"\n*** {alert.Title}\n{alert.Message}");
                if (alert.Accept != null)
                    buttons.Add(alert.Accept);
                if (alert.Cancel != null)
                    buttons.Add(alert.Cancel);
            }
            var sheet = dialog as ActionSheetArguments;
            if (sheet != null)
            {
                Console.WriteLine($"\n*** {sheet.Title}");
                buttons.AddRange(sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(b => b != null));
            }
            for (int i = 0; i < buttons.Count; i++)
                Console.WriteLine($"[{i + 1}] {buttons[i]}");
            int choice;
            do Console.Write("> ");
            while (!int.TryParse(Console.ReadLine() ?? "1", out choice) || choice < 1 || choice > buttons.Count);
            if (sheet != null)
                sheet.SetResult(buttons[choice - 1]);
            else
                alert.SetResult(alert.Accept != null && choice == 1);
        }

        void Act(string input)
        {
            var app = Application.Current;
            var modals = app.MainPage.Navigation.ModalStack;
            var master = app.MainPage as MasterDetailPage;
            var stack = (master?.Detail ?? app.MainPage).Navigation;
            if (input == "menu" && master != null)
                master.IsPresented = true;
            else if (input == "back")
            {
                // Unlike a device's back button, this never asks the page's OnBackButtonPressed,
                // so a page that overrides it to cancel going back is popped anyway.
                if (modals.Count > 0)
                    app.MainPage.Navigation.PopModalAsync();
                else if (master != null && master.IsPresented)
                    master.IsPresented = false;
                else if (stack.NavigationStack.Count > 1)
                    stack.PopAsync();
            }
            else if (input.Length > 0)
            {
                var parts = input.Split(' ', 2);
                if (!int.TryParse(parts[0], out var n) || n < 1 || n > actions.Count)
                    throw new ArgumentException($"nenhum elemento {parts[0]}");
                actions[n - 1](parts.Length > 1 ? parts[1] : null);
            }
        }

        /// <summary>
        /// The page on top: a modal page, else the main page's current page.
        /// </summary>
        public static Page TopPage()
        {
            var app = Application.Current;
            var modals = app.MainPage.Navigation.ModalStack;
            var page = modals.Count > 0 ? modals[modals.Count - 1] : app.MainPage;
            while (true)
            {
                if (page is MasterDetailPage master)
                    page = master.IsPresented ? master.Master : master.Detail;
                else if (page is NavigationPage navigation)
                    page = navigation.CurrentPage;
                else
                    return page;
            }
        }

        public string Render()
        {
            actions.Clear();
            lines.Clear();
            var page = TopPage();
            lines.Add($"\n===== {(string.IsNullOrEmpty(page.Title) ? page.GetType().Name : page.Title)} =====");
            foreach (var item in page.ToolbarItems)
                lines.Add($"{Number(_ => ((IMenuItemController)item).Activate())} (barra) {item.Text ?? (item.IconImageSource as FileImageSource)?.File}");
            if (Application.Current.MainPage is MasterDetailPage master && !master.IsPresented && master.Navigation.ModalStack.Count == 0)
                lines.Add("(menu: digite 'menu')");
            Walk(page, 0);
            return string.Join("\n", lines);
        }

        string Number(Action<string> action)
        {
            actions.Add(action);
            return $"[{actions.Count}]";
        }

        static IEnumerable<Element> Children(Element element) =>
            ((IElementController)element).LogicalChildren.Where(c => !(c is VisualElement v) || v.IsVisible);

        /// <summary>
        /// Only the first TapGestureRecognizer is used, and its NumberOfTapsRequired is ignored, so
        /// one number fires it. On a device every recognizer on the view can respond, and a
        /// double-tap one responds only to two taps.
        /// </summary>
        static TapGestureRecognizer Tap(Element element) =>
            (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();

        static bool IsLeaf(Element element) =>
            element is Label || element is Image || element is Button || element is InputView || element is Switch || element is BoxView;

        static bool HasAction(Element element) =>
            Tap(element) != null || element is Button || element is InputView || element is Switch || element is ListView
            || (!IsLeaf(element) && Children(element).Any(HasAction));

        void Walk(Element element, int depth)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            var indent = new string(' ', depth * 2);
            if (element is ListView list)
                WalkList(list, depth);
            else if (IsLeaf(element))
            {
                var token = Token(element);
                if (token.Length > 0)
                    lines.Add(indent + token);
            }
            else if (Tap(element) is TapGestureRecognizer tap)
            {
                var inner = Children(element).ToList();
                var text = string.Join(" ", inner.Where(c => !HasAction(c)).SelectMany(Texts));
                lines.Add($"{indent}{Number(_ => tap.SendTapped((View)element))} {text}");
                foreach (var child in inner.Where(HasAction))
                    Walk(child, depth + 1);
            }
            else if (element is StackLayout stack && stack.Orientation == StackOrientation.Horizontal && (!HasAction(element) || Children(element).All(IsLeaf)))
            {
                var text = string.Join(" ", Children(element).Select(c => IsLeaf(c) ? Token(c) : string.Join(" ", Texts(c))).Where(t => t.Length > 0));
                if (text.Length > 0)
                    lines.Add(indent + text);
            }
            else
                foreach (var child in Children(element))
                    Walk(child, depth);
        }

        /// <summary>
        /// The texts a user reads in a part that holds nothing to act on.
        /// </summary>
        IEnumerable<string> Texts(Element element) =>
            IsLeaf(element) ? new[] { Token(element) }.Where(t => t.Length > 0) : Children(element).SelectMany(Texts);

        string Token(Element element)
        {
            switch (element)
            {
                case Label label:
                    var text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                    text = (text ?? "").Trim().Replace("\n", " | ");
                    return Tap(label) is TapGestureRecognizer tap ? $"{Number(_ => tap.SendTapped(label))} {text}" : text;
                case Button button:
                    // Only Clicked and the Command run here. A tap on a device also raises the
                    // button's Pressed and Released.
                    return $"{Number(_ => button.SendClicked())} [ {(string.IsNullOrEmpty(button.Text) ? (button.ImageSource as FileImageSource)?.File : button.Text)} ]";
                case Entry entry:
                    var value = entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text;
                    // The typed text replaces Text in one step. Unlike a device keyboard, this
                    // never raises the entry's Completed or focus events.
                    return $"{Number(t => entry.Text = t)} {entry.Placeholder}: {value}_";
                case Editor editor:
                    // As with Entry, no Completed or focus events are raised, unlike typing on a
                    // device.
                    return $"{Number(t => editor.Text = t)} {editor.Placeholder}: {editor.Text?.Replace("\n", " / ")}_";
                case Switch toggle:
                    return $"{Number(_ => toggle.IsToggled = !toggle.IsToggled)} ({(toggle.IsToggled ? "X" : " ")})";
                case Image image:
                    return Tap(image) is TapGestureRecognizer imageTap ? $"{Number(_ => imageTap.SendTapped(image))} {ImageName(image.Source)}" : ImageName(image.Source);
                default:
                    return "";
            }
        }

        static string ImageName(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file:
                    return $"<{file.File}>";
                case StreamImageSource stream:
                    using (var data = stream.Stream(CancellationToken.None).Result)
                        return $"<foto de {data.Length} bytes>";
                default:
                    return "";
            }
        }

        void WalkList(ListView list, int depth)
        {
            // Only a header that is itself a View is shown, and the footer never is. On a device,
            // a data header is drawn through HeaderTemplate and the footer is drawn too.
            if (list.Header is View header)
                Walk(header, depth);
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (!list.IsGroupingEnabled)
            {
                for (int i = 0; i < items.Count; i++)
                    WalkRow(list, -1, i, items[i], depth);
                return;
            }
            for (int g = 0; g < items.Count; g++)
            {
                var group = items.GetGroup(g);
                WalkCell(group.HeaderContent, depth);
                for (int i = 0; i < group.Count; i++)
                    WalkRow(list, g, i, group[i], depth + 1);
            }
        }

        void WalkCell(Cell cell, int depth)
        {
            if (cell is ViewCell viewCell)
                Walk(viewCell.View, depth);
            else if (cell is TextCell textCell)
                lines.Add(new string(' ', depth * 2) + textCell.Text);
        }

        /// <summary>
        /// A row whose view takes its own tap is shown as that view; any other row is numbered and
        /// raises the list's ItemTapped.
        /// </summary>
        void WalkRow(ListView list, int group, int index, Cell cell, int depth)
        {
            var view = (cell as ViewCell)?.View;
            if (view != null && (Tap(view) != null || !list.IsEnabled))
            {
                Walk(view, depth);
                return;
            }
            var number = Number(_ =>
            {
                if (group < 0)
                    list.NotifyRowTapped(index, cell);
                else
                    list.NotifyRowTapped(group, index, cell);
            });
            var start = lines.Count;
            WalkCell(cell, depth);
            if (lines.Count > start)
                lines[start] = new string(' ', depth * 2) + number + " " + lines[start].TrimStart();
            else
                lines.Add(new string(' ', depth * 2) + number);
        }
    }
}
