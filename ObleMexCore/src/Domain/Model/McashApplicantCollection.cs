/*
 * Observable list of Mcash applicants that exposes their user ids and a summary string, raising a
 * Summary change whenever the list changes so bindings refresh it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Domain.Model
{
    public class McashApplicantCollection : ObservableCollection<McashApplicant>
    {
        public List<long> UserIdList
        {
            get
            {
                return this.Select(a => a.UserId).ToList();
            }
        }

        /// <summary>
        /// Two or more applicants give the first name plus the count of the rest through a resource
        /// format, e.g. three applicants pass the first name and 2; one gives that name; empty
        /// gives null.
        /// </summary>
        public string Summary
        {
            get => Count switch
            {
                > 1 => string.Format(Resources.and_others_people_format, this[0].Name, Count - 1),
                1 => this[0].Name,
                _ => null                
            };
        }

        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Summary)));
        }
    }
}
