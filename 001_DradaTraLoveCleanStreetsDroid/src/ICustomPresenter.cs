/*
 * Declares contracts that register a fragment host per view model type, where each host's Show
 * returns a bool for a navigation request.
 */
using System;
using MvvmCross.Core.ViewModels;

namespace DradaTra.LoveCleanStreets.Droid
{
    public interface ICustomPresenter
    {
        void Register(Type viewModelType, IFragmentHost host);
    }

    public interface IFragmentHost
    {
        bool Show(MvxViewModelRequest request);
    }
}
