using System;
using CommunityToolkit.Mvvm.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;
using ObleMex.Core.Application;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;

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
            CoreApp.Current.RegisterCoreServices(services);
            var provider = services.BuildServiceProvider();
            Ioc.Default.ConfigureServices(provider);
            return provider;
        });

        public static T Get<T>() => _provider.Value.GetRequiredService<T>();

        /// <summary>
        /// Signs in a partner manager of partner 1 with a token valid for an hour.
        /// </summary>
        public static IUserSettingsService SignedIn(DateTime? tokenExpiresAt = null)
        {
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
}
