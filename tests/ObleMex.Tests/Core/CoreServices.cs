using System;
using System.Windows;
using CommunityToolkit.Mvvm.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;
using ObleMex.Core.Application;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Service.Interface;

namespace ObleMex.Tests.Core
{
    /// <summary>
    /// The program's own container, built as App does it (CoreApp.RegisterCoreServices, then
    /// Ioc.Default), once per test run: [Auth] and the mapping read services from the locator.
    /// </summary>
    internal static class CoreServices
    {
        private static readonly Lazy<IServiceProvider> _provider = new(() =>
        {
            var services = new ServiceCollection();
            // App registers its alert service before the core services.
            services.AddSingleton<INavigationService, NavigationRecorder>();
            services.AddSingleton<IAlertService, AlertRecorder>();
            services.AddSingleton<ISoundService, SoundRecorder>();
            CoreApp.Current.RegisterCoreServices(services);
            CoreApp.Current.RegisterViewModels(services);
            var provider = services.BuildServiceProvider();
            Ioc.Default.ConfigureServices(provider);
            return provider;
        });

        public static T Get<T>() => _provider.Value.GetRequiredService<T>();

        /// <summary>
        /// The alert service that the checks reach through the locator.
        /// </summary>
        public static AlertRecorder Alerts => (AlertRecorder)Get<IAlertService>();

        /// <summary>
        /// The navigation service the view models are given.
        /// </summary>
        public static NavigationRecorder Navigation => (NavigationRecorder)Get<INavigationService>();

        /// <summary>
        /// Signs in a partner manager of partner 1 with a token valid for an hour; forgets the messages
        /// and screens of the test before.
        /// </summary>
        public static IUserSettingsService SignedIn(DateTime? tokenExpiresAt = null)
        {
            Alerts.LastMessage = null;
            Alerts.Answer = true;
            Navigation.Opened.Clear();
            Navigation.Removed = 0;
            Navigation.Modal = null;
            Navigation.PageContainerViewModel = null;
            var settings = Get<IUserSettingsService>();
            settings.User = new UserInfo(ManagerType.PARTNER, null, null, new Partner { Id = 1 });
            settings.Token = new Token
            {
                AccessToken = "access",
                RefreshToken = "refresh",
                ExpiresAt = tokenExpiresAt ?? ServerDateTime.Now.AddHours(1)
            };
            return settings;
        }
    }

    /// <summary>
    /// Keeps the last message instead of showing it.
    /// </summary>
    internal sealed class AlertRecorder : IAlertService
    {
        public string LastMessage { get; set; }

        /// <summary>
        /// The answer to every question (a confirmation before a change).
        /// </summary>
        public bool Answer { get; set; }

        public void ShowError(string message) => LastMessage = message;
        public void ShowError(Exception exception, string additionalInfo = null) => LastMessage = exception.Message;
        public void ShowMessage(string message) => LastMessage = message;
        public MessageBoxResult ShowMessage(string message, string title = null, MessageBoxImage image = default, MessageBoxButton button = default, bool isMainOwner = false)
        {
            LastMessage = message;
            return default;
        }
        public bool ShowQuestion(string message, bool isMainOwner = false) => Ask(message);
        public bool ShowQuestion(string message, string title, bool isMainOwner = false) => Ask(message);

        private bool Ask(string message)
        {
            LastMessage = message;
            return Answer;
        }
        public void SendExceptionToGA(Exception exception, string additionalInfo = null) { }
    }
}
