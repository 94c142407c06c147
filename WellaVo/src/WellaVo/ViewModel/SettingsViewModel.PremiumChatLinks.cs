/*
 * Fetches the premium chat links tied to the stored broker licence and app ID, resolves each one
 * through the Telegram client, and pushes its picture and ratings into the settings panels on the
 * main thread. Both credentials and a connected Telegram client are needed before the server is
 * called. The premium flag is taken from whether the server request succeeded, and the loading
 * indicator is hidden however the method ends.
 */
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Model.Interface;
using WellaVo.Settings;
using WellaVo.Utils;
using WellaVo.ViewModel.ItemViewModel;
using WellaVo.Windows;
using WellaVo.WPF;
using Google.Cloud.Firestore;
using MetatraderApi;
using MetatraderApi.Model;
using Newtonsoft.Json;
using RestClientIxtario;
using RestClientBotty;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using TelegramWrapper.Model;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        private async Task UpdateInformationAboutMaterClass()
        {
            // Declared outside the try so the finally block can read it; an exception thrown
            // before the server replies leaves it false.
            bool isPremium = false;

            try
            {
                string brokerLicense;

                if (!CredentialManager.TryGetPassword(Const.LICENSE_ID, out brokerLicense))
                {
                    return;
                }

                string appID;

                if (!CredentialManager.TryGetPassword(Const.APP_ID, out appID))
                {
                    return;
                }

                // IMPORTANT! Telegram connection must not be null at this time
                if (!TelegramClientManager.IsConnected)
                {
                    return;
                }

                var result = await RequestServerManager.GetPremiumData(new LicenseModel()
                {
                    License = brokerLicense,
                    AppID = appID
                });

                // Premium depends only on an Ok result, so a licence whose response has null or
                // empty Data still counts as premium and simply shows no links.
                isPremium = result.Result == RestClientBotty.Result.Ok;

                if (result.Result == RestClientBotty.Result.Ok && result.Data != null && result.Data.Length > 0)
                {
                    var accountsAndLicenses = new List<(IChatLink, PremiumLinksV2)>();

                    // Convert premium links to channels and groups
                    for (int i = 0; i < result.Data.Length; i++)
                    {
                        // Each link has its own try, so one link that fails to resolve is logged
                        // and skipped while the rest are still shown.
                        try
                        {
                            var link = result.Data[i];
                            var info = await TelegramClientManager.GetChatLinkInfo(link.Links);
                            accountsAndLicenses.Add((info, link));
                        }
                        catch (Exception ex)
                        {
                            Logger.Log(ex);
                        }
                    }

                    foreach (var item in accountsAndLicenses)
                    {
                        // Each UI update is awaited in turn, so links reach the panels in the
                        // order the server returned them.
                        await ThreadManager.InvokeOnMainThreadAsync(() =>
                        {
                            // No picture unless the chat has a local photo.
                            string imageSource = null;

                            if (item.Item1.Photo != null)
                            {
                                if (!string.IsNullOrEmpty(item.Item1.Photo.LocalPath))
                                {
                                    imageSource = item.Item1.Photo.LocalPath;
                                }
                            }

                            // A missing user rating becomes 0, and Math.Round uses banker's
                            // rounding, so an average of 3.6 shows 4 and 2.5 shows 2.
                            var ratingAvg = item.Item2.UserRating?.RatingAverage ?? 0;
                            item.Item1.UserRating = (int)Math.Round(ratingAvg);
                            var globalRating = item.Item2.GlobalRating;
                            // With no global rating, the rating count and global average keep
                            // whatever values the resolved chat link already had.
                            if (globalRating != null)
                            {
                                item.Item1.RatingCount = globalRating.RatingCount;
                                item.Item1.GlobalRating = (float)(globalRating.RatingAverage);
                            }
                            SetTelegramChatLinksUI(item.Item1, imageSource, item.Item2);
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Server or UI dispatch errors are logged, not rethrown; links already added
                // before the failure stay in the panels.
                Logger.Log(ex);
            }
            finally
            {
                // This finally block also runs after the early returns above, so a missing
                // licence, app ID or Telegram connection always leaves the premium flag (isPremiumLicense) false and
                // the panels refreshed.
                isPremiumLicense = isPremium;
                // Runs after the flag is set, so the panels are refreshed with the final premium
                // state.
                await ThreadManager.InvokeOnMainThreadAsync(HideLoadingPremium);
            }
        }
    }
}
