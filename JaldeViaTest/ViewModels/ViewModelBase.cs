using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace JaldeVia.Test.ViewModels
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        bool isError = false;
        /// <summary>
        /// True, if ErrorText should be displayed
        /// </summary>
        public bool IsError
        {
            get => isError;
            private set
            {
                SetField(ref isError, value);
            }
        }
        string errorText = null;
        /// <summary>
        /// Error message to be displayed, if IsError is true
        /// </summary>
        public string ErrorText
        {
            get => errorText;
            private set
            {
                SetField(ref errorText, value);
            }
        }

        bool isLoading = false;
        /// <summary>
        /// True, if currently some loading is in progress
        /// </summary>
        public bool IsLoading
        {
            get => isLoading;
            set
            {
                SetField(ref isLoading, value);
            }
        }

        CommonInfoViewModel commonInfo;
        /// <summary>
        /// Info common across whole app
        /// </summary>
        public CommonInfoViewModel CommonInfo
        {
            get => commonInfo;
            set => SetField(ref commonInfo, value);
        }

        protected ViewModelBase()
        {
            CommonInfo = CommonInfoViewModel.Instance;
        }
        /// <summary>
        /// Passing true leaves CommonInfo null.
        /// </summary>
        protected ViewModelBase(bool skipCommonInfo)
        {
            if (!skipCommonInfo)
            {
                CommonInfo = CommonInfoViewModel.Instance;
            }
        }

        /// <summary>
        /// Set IsError and form additional message from provided exception
        /// </summary>
        /// <param name="errorText">Additional error message</param>
        /// <param name="ex">Exception to add to message below additional error message</param>
        protected void SetError(string errorText, Exception ex)
        {
            // The text is followed by one space and then the exception's ToString output, which
            // includes its type, message and stack trace. The exception is also sent to crash
            // tracking.
            SetError(errorText + " " + ex);
            Crashes.TrackError(ex);
        }

        /// <summary>
        /// Set IsError and display ErrorText
        /// </summary>
        /// <param name="errorText">Error to display</param>
        protected void SetError(string errorText)
        {
            // IsError changes before ErrorText, so a listener for IsError still reads the previous
            // text.
            IsError = true;
            ErrorText = errorText;
            System.Console.WriteLine(errorText);
        }

        /// <summary>
        /// Delete ErrorText and set IsError to false
        /// </summary>
        protected void ClearError()
        {
            // IsError turns false while the old ErrorText is still set.
            IsError = false;
            ErrorText = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // With no subscribers, nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// CallerMemberName supplies the name of the calling property. Calls from outside a
        /// property setter must pass the name explicitly.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
        {
            // Equal values raise no notice and return false. Strings compare by content.
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;

            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
