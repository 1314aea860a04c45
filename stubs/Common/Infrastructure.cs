/*
 * Stand-in for the host's application services: the dispatcher, the paths provider, navigation,
 * the shared event aggregator, the URL manager, settings (kept in memory), the localizer (returns
 * the text), the logger and the process runner.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Prism.Events;

namespace Common.Infrastructure.ApplicationEnvironment
{
    /// <summary>
    /// Runs actions on the synchronization context it was created on (the UI thread in a window),
    /// or at once on the calling thread where there is none.
    /// </summary>
    public class ApplicationDispatcher : IDispatcher
    {
        private readonly SynchronizationContext _context = SynchronizationContext.Current;

        public Task InvokeAsync(Action action)
        {
            var completion = new TaskCompletionSource<bool>();
            SendOrPostCallback run = _ =>
            {
                try
                {
                    action();
                    completion.SetResult(true);
                }
                catch (Exception e)
                {
                    completion.SetException(e);
                }
            };
            if (_context == null)
            {
                run(null);
            }
            else
            {
                _context.Post(run, null);
            }
            return completion.Task;
        }
    }

    public class PathsProvider : IPathsProvider
    {
        public PathsProvider(string resourcesFolder, string userContentFolder)
        {
            ResourcesFolder = resourcesFolder;
            UserContentFolder = userContentFolder;
        }

        public string ResourcesFolder { get; }
        public string UserContentFolder { get; }
    }
}

namespace Common.Infrastructure.Logics
{
    public class EventContainer
    {
        public static EventContainer EventInstance { get; } = new EventContainer();

        public IEventAggregator EventAggregator { get; } = new EventAggregator();
    }

    /// <summary>
    /// Keeps the current module and announces every change through NavigationToModuleEvent.
    /// </summary>
    public class NavigationManager
    {
        public static NavigationManager Instance { get; } = new NavigationManager();

        public NavigationToViewEnum CurrentModule { get; private set; } = NavigationToViewEnum.Main;

        public bool IsCurrentModule(NavigationToViewEnum module)
        {
            return CurrentModule == module;
        }

        public void NavigateToModule(NavigationToViewEnum module)
        {
            CurrentModule = module;
            EventContainer.EventInstance.EventAggregator.GetEvent<NavigationToModuleEvent>().Publish(module);
        }
    }

    /// <summary>
    /// Web pages for new content, under a base address that the host sets (none is built in).
    /// </summary>
    public class UrlManager
    {
        public static UrlManager Instance { get; } = new UrlManager();

        public string BaseUrl { get; set; } = "http://localhost/";

        public string GetUrlGetNewSkyImages()
        {
            return new Uri(new Uri(BaseUrl), "skies").ToString();
        }

        public string GetUrlGetNewAugmentedSkyObjects()
        {
            return new Uri(new Uri(BaseUrl), "sky-objects").ToString();
        }

        public void OpenUrl(string url)
        {
            global::Common.Infrastructure.Helpers.ProcessRunner.Start(url, waitToExit: false);
        }
    }
}

namespace Common.Infrastructure.Logics.Loggers
{
    public static class Log
    {
        public static void Info(string message)
        {
            Trace.TraceInformation(message);
        }
    }
}

namespace Common.Infrastructure.Helpers
{
    public static class ProcessRunner
    {
        /// <summary>
        /// Opens a file, folder or address with the program the system assigns to it.
        /// </summary>
        public static void Start(string target, bool waitToExit)
        {
            using (var process = Process.Start(new ProcessStartInfo(target) { UseShellExecute = true }))
            {
                if (waitToExit)
                {
                    process?.WaitForExit();
                }
            }
        }
    }
}

namespace Common.Localizer.Helpers
{
    public static class TranslatorExtension
    {
        /// <summary>
        /// The localizer stand-in has one language, so a text translates to itself.
        /// </summary>
        public static string Translate(this string text)
        {
            return text;
        }
    }
}

namespace Common.Settings
{
    public interface ICommonSettings
    {
        string GetCustomSkyTexture();
        void SetCustomSkyTexture(string path);
        string GetAugmentedSkyTexture();
        void SetAugmentedSkyTexture(string path);
    }

    public class CommonSettings : ICommonSettings
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public static ICommonSettings Instance { get; } = new CommonSettings();

        public string GetCustomSkyTexture() => Get("CustomSkyTexture");
        public void SetCustomSkyTexture(string path) => Set("CustomSkyTexture", path);
        public string GetAugmentedSkyTexture() => Get("AugmentedSkyTexture");
        public void SetAugmentedSkyTexture(string path) => Set("AugmentedSkyTexture", path);

        private string Get(string key)
        {
            lock (_values)
            {
                return _values.TryGetValue(key, out var value) ? value : null;
            }
        }

        private void Set(string key, string value)
        {
            lock (_values)
            {
                _values[key] = value;
            }
        }
    }
}
