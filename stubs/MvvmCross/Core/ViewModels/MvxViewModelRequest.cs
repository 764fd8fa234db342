// Stand-in for MvvmCross's MvxViewModelRequest: which view model to show and the values for its Init.
using System;
using System.Collections.Generic;

namespace MvvmCross.Core.ViewModels
{
    public class MvxViewModelRequest
    {
        public MvxViewModelRequest(Type viewModelType, IDictionary<string, object> parameterValues = null)
        {
            ViewModelType = viewModelType;
            ParameterValues = parameterValues ?? new Dictionary<string, object>();
        }

        public Type ViewModelType { get; set; }

        /// <summary>Init parameter name to value.</summary>
        public IDictionary<string, object> ParameterValues { get; set; }
    }
}
