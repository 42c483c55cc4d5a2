/*
 * Keeps a list of validation error messages for binding: AddError, RemoveError and ClearErrors
 * change the private Errors collection, then refresh HasErrors and CurrentError, the earliest
 * error still present. It also checks the pattern of an optional email address.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using Caliburn.Micro;

namespace ZenleVik.Shared.Framework
{
    public class ValidationHelper : PropertyChangedBase
    {
        private bool hasErrors;

        public ValidationHelper()
        {
            Errors = new ObservableCollection<string>();
        }
        public bool HasErrors 
        {
            get 
            {
                return hasErrors;
            } 

            set 
            { 
                hasErrors = value;
                NotifyOfPropertyChange(() => HasErrors);
            }
        }
        public string CurrentError
        {
            get
            {
                if (Errors.Count > 0)
                {
                     return Errors[0];
                }

                return string.Empty;
            }
        }
        /// <summary>
        /// Private, so only the three error methods change it, and each keeps HasErrors in step.
        /// </summary>
        ObservableCollection<string> Errors
        {
            get;
            set;
        }

        public void AddError(string errorMessage)
        {
            // Duplicates are kept, and Remove deletes one match at a time, so a message added
            // twice needs two removals.
            Errors.Add(errorMessage);
            HasErrors = Errors.Count > 0;
            NotifyOfPropertyChange(()=>CurrentError);
        }

        public void RemoveError(string errorMessage)
        {
            if (Errors != null && Errors.Count > 0 && Errors.Contains(errorMessage))
            {
                Errors.Remove(errorMessage);
                HasErrors = Errors.Count > 0;
                NotifyOfPropertyChange(() => CurrentError);
            }
        }

        public void ClearErrors()
        {
            Errors.Clear();
            HasErrors = false;
            NotifyOfPropertyChange(() => CurrentError);
        }

        public bool ValidateEmailAddress(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
            {
                return true; //Email Address is optional
            }

            string regex = @"^[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,}$";
            return Regex.IsMatch(email, regex, RegexOptions.IgnoreCase);
        }
    }
}
