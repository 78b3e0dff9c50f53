/*
 * Notice shown to users, where only Read raises change notifications through ObservableObject.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    public class Announcement : ObservableObject
    {
        private bool? _read;
        public long? Id { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public bool? PartnersOnly { get; set; }   // 지사만 보이기
        public bool? Advertisement { get; set; }  // 광고공지
        public DateTime? CreatedAt { get; set; }
        public User Sender { get; set; }    // 작성자
        public bool? Read 
        { 
            get => _read;
            // SetProperty notifies only when the value actually changes.
            set => SetProperty(ref _read, value);
        }    // 읽음 (한번 읽음이 설정되면 널이 되어선 안된다.)        
    }
}
