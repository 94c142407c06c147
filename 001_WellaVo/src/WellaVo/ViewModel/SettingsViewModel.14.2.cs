using WellaVo.ViewModel.Views;
using System;
using System.ComponentModel;
using System.Windows;
using Telegram.Bot;
using Bot.Resources;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model.Enums;
using WellaVo.Model.Interface;
using WellaVo.Services;
using WellaVo.Settings;
using BotConnector.Telegram;
using BotConnector.Telegram.Controllers;

using RestClientBotty.Service;
using myJAP;
using RestClientBotty.Events;
using WellaVo.Services.Metatrader;
using static WellaVo.Model.Enums.EnumManager;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
    }
}
