/*
 * Wraps a view-model Action in an MvxCommand so that a view binding expecting a command can run
 * it; each conversion creates a new command instance.
 */
using MvvmCross.Core.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Core.ViewModels;
using System;
using System.Globalization;

namespace DradaTra.LoveCleanStreets.Droid.Converters
{
    [Preserve(AllMembers = true)]
    public class ActionToCommand : MvxValueConverter<Action, IMvxCommand>
    {
        protected override IMvxCommand Convert(Action value, Type targetType, object parameter, CultureInfo culture)
        {
            return new MvxCommand(value);
        }
    }
}
