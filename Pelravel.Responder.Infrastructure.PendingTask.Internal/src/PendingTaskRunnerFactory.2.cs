/*
 * Builds pending-task runners from configuration objects. The public Create checks the name and
 * picks a retry scheduler by the config's concrete type. It pairs that with a scheduler for
 * successful runs and wraps both in a StandardPendingTaskRunner that gets its own task collection.
 * Settings given as strings are first turned into one of the typed configs, then sent back through
 * the same public Create. A runner that implements ISessionAware is added to the session-aware
 * register before it is returned.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.EnabledConditions;
using Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.Scheduler;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner
{
    public class PendingTaskRunnerFactory : IPendingTaskRunnerFactory
    {
        private readonly IUserSessionService _sessionService;
        /// <summary>
        /// All registered conditions; each runner gets only those whose ValidForConfig accepts its
        /// config.
        /// </summary>
        private readonly IEnumerable<ITaskRunnerEnableCondition> _enableConditions;
        private readonly ISessionAwareRegister _sessionAwareRegister;
        private readonly ILoggerFactory _loggerFactory;

        public PendingTaskRunnerFactory(IUserSessionService sessionService, IEnumerable<ITaskRunnerEnableCondition> enableConditions, ISessionAwareRegister sessionAwareRegister, ILoggerFactory loggerFactory)
        {
            _sessionService = sessionService;
            _enableConditions = enableConditions;
            _sessionAwareRegister = sessionAwareRegister;
            _loggerFactory = loggerFactory;
        }

        public IPendingTaskRunner Create(IPendingTaskRunnerConfig config)
        {
            // The name is checked before dispatch, so an empty name is rejected even for a config
            // type that would otherwise fail as unsupported.
            if (string.IsNullOrEmpty(config.Name))
            {
                throw new ArgumentException("Name cannot be empty");
            }

            IPendingTaskRunner runner;
            // Concrete config types are tested in turn; any other type, including a bare base
            // config, falls to the final else and is rejected.
            if (config is PeriodicRetryPendingTaskRunnerConfig periodicConfig)
            {
                runner = Create(periodicConfig);
            }
            else if (config is BackoffRetryPendingTaskRunnerConfig backoffConfig)
            {
                runner = Create(backoffConfig);
            }
            else if (config is NoRetryPendingTaskRunnerConfig noRetryConfig)
            {
                runner = Create(noRetryConfig);
            }
            else if (config is AppSettingsTaskRunnerConfig settingsConfig)
            {
                runner = Create(settingsConfig);
            }
            else
            {
                throw new ArgumentException("Unsupported pending task config type", nameof(config));
            }

            // Registration happens here rather than in the private builders, so runners built from
            // app settings reach it through the recursive call too.
            if (runner is ISessionAware sessionAwareRunner)
            {
                _sessionAwareRegister.Add(sessionAwareRunner);
            }

            return runner;
        }

        private IPendingTaskRunner Create(NoRetryPendingTaskRunnerConfig config)
        {
            // A no-retry runner still needs a failing scheduler, and NeverTaskScheduler fills that
            // slot.
            var noRetryScheduler = new NeverTaskScheduler();
            return Create(config, noRetryScheduler);
        }

        private IPendingTaskRunner Create(PeriodicRetryPendingTaskRunnerConfig config)
        {
            // The retry interval fills both arguments, the positions that receive InitialInterval
            // and MinInterval when the succeeding scheduler is built.
            var failingScheduler = new PeriodicTaskScheduler(config.RetryInterval, config.RetryInterval);
            return Create(config, failingScheduler);
        }

        private IPendingTaskRunner Create(BackoffRetryPendingTaskRunnerConfig config)
        {
            // MaxRetryInterval can be null here when it came from an empty app-settings string;
            // see ToOptionalTimeSpan.
            var failingScheduler = new FailureBackoffTaskScheduler(config.InitialRetryInterval, config.RetryCount, config.FastFirstRetry, config.MaxRetryInterval);
            return Create(config, failingScheduler);
        }

        private IPendingTaskRunner Create(HighVsNormalPendingTaskRunnerConfig config, IPendingTaskScheduler failingScheduler)
        {
            IPendingTaskScheduler succeedingScheduler = null;
            // The priority-aware wrapper is built only when a minimum immediate-send priority is
            // set; otherwise null goes on, and the base overload builds a plain
            // PeriodicTaskScheduler.
            if (config.MinImmediateSendPriority != null)
            {
                var succeedingPeriodicTaskScheduler = new PeriodicTaskScheduler(config.InitialInterval, config.MinInterval);
                succeedingScheduler = new HighVsNormalPriorityScheduler(succeedingPeriodicTaskScheduler, config.MinImmediateSendPriority.Value);
            }

            return Create(config, failingScheduler, succeedingScheduler);
        }

        private IPendingTaskRunner Create(BasePendingTaskRunnerConfig config, IPendingTaskScheduler failingScheduler, IPendingTaskScheduler succeedingScheduler = null)
        {
            // Each runner gets a new collection of its own, so runners built here never share
            // scheduled tasks.
            var scheduledTasks = new ScheduledTaskCollection();
            if (succeedingScheduler == null)
            {
                succeedingScheduler = new PeriodicTaskScheduler(config.InitialInterval, config.MinInterval);
            }

            var scheduler = new SucceedingVsFailingScheduler(succeedingScheduler, failingScheduler);

            // Where is deferred, so ValidForConfig is not called here but each time the runner
            // enumerates this sequence.
            var enableConditions = _enableConditions.Where(x => x.ValidForConfig(config));

            var runner = new StandardPendingTaskRunner(_sessionService, scheduler, scheduledTasks, config.MaxConcurrency, config.AbandonTasksAtSessionEnd, enableConditions, _loggerFactory, config.Name);
            return runner;
        }

        private IPendingTaskRunner Create(AppSettingsTaskRunnerConfig settingsConfig)
        {
            // The converted config has static type BasePendingTaskRunnerConfig, so this call
            // resolves to the public Create and goes through its name check and type dispatch
            // again.
            var config = Convert(settingsConfig);
            return Create(config);
        }

        private BasePendingTaskRunnerConfig Convert(AppSettingsTaskRunnerConfig settings)
        {
            HighVsNormalPendingTaskRunnerConfig config;
            // RetryInterval wins: if both it and InitialRetryInterval are set, a periodic config
            // is built and the backoff fields are ignored; if neither is set, the runner never
            // retries.
            if (!string.IsNullOrEmpty(settings.RetryInterval))
            {
                config = new PeriodicRetryPendingTaskRunnerConfig
                {
                    RetryInterval = ToTimeSpan(settings.RetryInterval)
                };
            }
            else if (!string.IsNullOrEmpty(settings.InitialRetryInterval))
            {
                config = new BackoffRetryPendingTaskRunnerConfig
                {
                    InitialRetryInterval = ToTimeSpan(settings.InitialRetryInterval),
                    RetryCount = settings.RetryCount,
                    FastFirstRetry = settings.FastFirstRetry,
                    MaxRetryInterval = ToOptionalTimeSpan(settings.MaxRetryInterval)
                };
            }
            else
            {
                config = new NoRetryPendingTaskRunnerConfig();
            }

            config.MinImmediateSendPriority = settings.MinImmediateSendPriority;
            // An empty or null interval string becomes TimeSpan.Zero rather than throwing.
            config.InitialInterval = ToTimeSpan(settings.InitialInterval);
            config.MinInterval = ToTimeSpan(settings.MinInterval);
            config.MaxConcurrency = settings.MaxConcurrency;
            config.RequireAvailableComms = settings.RequireAvailableComms;
            config.RequireAvailableNetwork = settings.RequireAvailableNetwork;
            config.RequireSessionStarted = settings.RequireSessionStarted;
            config.AbandonTasksAtSessionEnd = settings.AbandonTasksAtSessionEnd;
            config.Name = settings.Name;
            return config;
        }

        private TimeSpan ToTimeSpan(string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                // Strings use the XML Schema duration form: "PT30S" gives 30 seconds and "PT1M30S"
                // gives 90 seconds. A malformed string makes XmlConvert throw a FormatException.
                return XmlConvert.ToTimeSpan(s);
            }
            else
            {
                return TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Parses like ToTimeSpan, but an empty or null string gives null instead of zero, so an
        /// optional limit can stay unset.
        /// </summary>
        private TimeSpan? ToOptionalTimeSpan(string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                return XmlConvert.ToTimeSpan(s);
            }
            else
            {
                return null;
            }
        }
    }
}
