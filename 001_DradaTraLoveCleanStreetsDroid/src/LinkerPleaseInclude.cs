/*
 * Keeps Android widget members and binding interfaces in the linked build. Each Include method
 * subscribes to an event and reads the properties that MvvmCross bindings reach by reflection,
 * which gives the linker a static reference to them. The bodies only need to compile against those
 * members.
 */
using Android.Widget;
using MvvmCross.Binding.Droid.Views;
using System;
using System.Collections.Specialized;
using System.Windows.Input;

namespace DradaTra.LoveCleanStreets.Droid
{
    public class LinkerPleaseInclude
    {
        public void Include(ImageButton imageButton)
        {
            imageButton.Click += (s, e) => { var visible = imageButton.Visibility; };
        }

        public void Include(ToggleButton toggleButton)
        {
            // Checked and Enabled are the toggle properties kept for binding here.
            toggleButton.Click += (s, e) => { var check = toggleButton.Checked; var enabled = toggleButton.Enabled; };
        }

        public void Include(ProgressBar progressBar)
        {
            progressBar.Click += (s, e) => { var visible = progressBar.Visibility; };
        }

        public void Include(Button button)
        {
            button.Click += (s, e) => { var text = button.Text; var enabled = button.Enabled; var visible = button.Visibility; };
        }

        public void Include(EditText editText)
        {
            editText.Click += (s, e) => { var text = editText.Text; var hint = editText.Hint; var enabled = editText.Enabled; };
            // Assigning Hint, not just reading it, keeps the property's setter as well as its
            // getter.
            editText.Hint = editText.Hint ?? "";
        }

        public void Include(TextView textView)
        {
            textView.Click += (s, e) => { var text = textView.Text; var visible = textView.Visibility; };
        }

        public void Include(ImageView imageView)
        {
            imageView.Click += (s, e) => { var drawable = imageView.Drawable; var visible = imageView.Visibility; };
        }

        public void Include(MvxImageView mvxImageView)
        {
            // ImageUrl is the MvvmCross image-loading property, as set on the advert overlay's
            // MvxImageView.
            mvxImageView.Click += (s, e) => { var drawable = mvxImageView.Drawable; var url = mvxImageView.ImageUrl; var visible = mvxImageView.Visibility; };
        }

        public void Include(LinearLayout linearLayout)
        {
            linearLayout.Click += (s, e) => { var visible = linearLayout.Visibility; };
        }

        public void Include(RelativeLayout relativeLayout)
        {
            relativeLayout.Click += (s, e) => { var visible = relativeLayout.Visibility; };
        }

        public void Include(INotifyCollectionChanged changed)
        {
            // Reads every NotifyCollectionChangedEventArgs property, so collection-bound lists
            // keep what they need to apply adds, removals and moves.
            changed.CollectionChanged += (s, e) => { var action = e.Action; var newitems = e.NewItems; var newstarting = e.NewStartingIndex; var olditems = e.OldItems; var oldstarting = e.OldStartingIndex; };
        }

        public void Include(ICommand command)
        {
            // Touches CanExecuteChanged, CanExecute and Execute, the three ICommand members that a
            // command binding uses.
            command.CanExecuteChanged += (s, e) => { if (command.CanExecute(null)) command.Execute(null); };
        }
    }
}
