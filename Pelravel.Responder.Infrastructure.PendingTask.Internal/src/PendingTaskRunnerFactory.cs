/*
 * Builds pending-task runners from a config object, rejecting an empty name first. The concrete
 * config type picks the retry scheduler used after a failure: none, fixed interval or backoff.
 * That scheduler is combined with one periodic scheduler per configured priority, a fresh task
 * collection and the enable conditions that accept the config. App-settings configs are first
 * turned into a typed config and then go through the same path. Runners that are session-aware are
 * added to the injected register before being returned.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.EnabledConditions;
using Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.Scheduler;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner;

public class PendingTaskRunnerFactory : IPendingTaskRunnerFactory
{
	private readonly IUserSessionService                                   _sessionService;
	private readonly IEnumerable<ITaskRunnerEnableCondition>               _enableConditions;
	private readonly ISessionAwareRegister                                 _sessionAwareRegister;
	private readonly ITimeProvider                                         _timeProvider;
	private readonly ILoggerFactory                                        _loggerFactory;
	public PendingTaskRunnerFactory(IUserSessionService              sessionService,
	                                IEnumerable<ITaskRunnerEnableCondition> enableConditions,
	                                ISessionAwareRegister            sessionAwareRegister,
	                                ITimeProvider                    timeProvider,
	                                ILoggerFactory                   loggerFactory)
	{
		_sessionService       = sessionService;
		_enableConditions     = enableConditions;
		_sessionAwareRegister = sessionAwareRegister;
		_timeProvider         = timeProvider;
		_loggerFactory        = loggerFactory;
	}

	public IPendingTaskRunner Create(IPendingTaskRunnerConfig config)
	{
		// A null or empty name throws here, before any config type is looked at, so app-settings
		// configs are checked too.
		if (string.IsNullOrEmpty(config.Name))
			throw new ArgumentException("Name cannot be empty");

		// Any config type not matched here throws ArgumentException.
		IPendingTaskRunner res = config switch
		{
			PeriodicRetryPendingTaskRunnerConfig periodic => Create(periodic),
			BackoffRetryPendingTaskRunnerConfig backoff   => Create(backoff),
			NoRetryPendingTaskRunnerConfig noRetry        => Create(noRetry),
			AppSettingsTaskRunnerConfig       settings    => Create(settings),
			_                                             => throw new ArgumentException("Unsupported pending task config type", nameof(config))
		};

		if(res is ISessionAware sessionAware)
			_sessionAwareRegister.Add(sessionAware);
		return res;
	}

	private StandardPendingTaskRunner Create(NoRetryPendingTaskRunnerConfig config)
	{
		// With this scheduler a failed task is never rescheduled.
		var failingScheduler = new NeverTaskScheduler();
		return Create(config, failingScheduler);
	}

	private StandardPendingTaskRunner Create(PeriodicRetryPendingTaskRunnerConfig config)
	{
		// The retry interval is used as both initial and minimum interval, so every failed attempt
		// waits the same span, e.g. 30 seconds each time.
		var failingScheduler = new PeriodicTaskScheduler(config.RetryInterval, config.RetryInterval);
		return Create(config, failingScheduler);
	}

	private StandardPendingTaskRunner Create(BackoffRetryPendingTaskRunnerConfig config)
	{
		// Backoff settings pass straight through; the growing delays are worked out inside the
		// scheduler.
		var failingScheduler = new FailureBackoffTaskScheduler(config.InitialRetryInterval,
		                                                       config.RetryCount,
		                                                       config.FastFirstRetry,
		                                                       config.MaxRetryInterval);
		return Create(config, failingScheduler);
	}

	private StandardPendingTaskRunner Create(BasePendingTaskRunnerConfig config,
	                                         IPendingTaskScheduler       failingScheduler)
	{
		var schedulers = new Dictionary<PendingTask.SchedulePriority, IPendingTaskScheduler>();
		// Schedules is keyed by priority, so Add never meets a duplicate key; a priority with no
		// entry gets no scheduler.
		config.Schedules.ForEach(x => schedulers.Add(x.Key, new PeriodicTaskScheduler(x.Value.InitialInterval, x.Value.MinInterval)));
		var succeedingScheduler = new PriorityScheduler(schedulers);
		return Create(config, failingScheduler, succeedingScheduler);
	}

	private StandardPendingTaskRunner Create(BasePendingTaskRunnerConfig config,
	                                         IPendingTaskScheduler       failingScheduler,
	                                         IPendingTaskScheduler       succeedingScheduler)
	{
		// Each runner gets its own collection, and so its own timer and queue; only the injected
		// services are shared.
		var scheduledTasksCollection = new ScheduledTaskCollection(_timeProvider);
		// Combines the per-priority scheduler with the retry scheduler chosen by the caller.
		var scheduler                = new SucceedingVsFailingScheduler(succeedingScheduler, failingScheduler);
		// The LINQ filter is deferred, so ValidForConfig runs when the runner enumerates the
		// sequence, not here.
		var usedConditions           = _enableConditions.Where(x => x.ValidForConfig(config));
		return new StandardPendingTaskRunner(_sessionService,
		                                     scheduler,
		                                     scheduledTasksCollection,
		                                     config.MaxConcurrency,
		                                     config.AbandonTasksAtSessionEnd,
		                                     usedConditions,
		                                     _loggerFactory,
		                                     config.Name);
	}

	private IPendingTaskRunner Create(AppSettingsTaskRunnerConfig settingsConfig)
	{
		// The converted config goes back through the public Create, which dispatches on its new
		// concrete type.
		var config = Convert(settingsConfig);
		return Create(config);
	}

	private BasePendingTaskRunnerConfig Convert(AppSettingsTaskRunnerConfig settings)
	{
		// Example: RetryInterval "PT30S" gives a periodic config even if InitialRetryInterval is
		// also set; InitialRetryInterval alone gives backoff; neither gives no retry.
		BasePendingTaskRunnerConfig res = settings switch
		{
			// Note that while more than one is not supported by the App.config based settings, they can theoretically
			//  be specified in the XML there... So these are checked in priority order.
			{ RetryInterval: not null and not ""} => new PeriodicRetryPendingTaskRunnerConfig
			                                         {
				                                         RetryInterval = ToTimeSpan(settings.RetryInterval)
			                                         },
			{ InitialRetryInterval: not null and not ""} => new BackoffRetryPendingTaskRunnerConfig
			                                                {
				                                                InitialRetryInterval = ToTimeSpan(settings.InitialRetryInterval),
				                                                RetryCount           = settings.RetryCount,
				                                                FastFirstRetry       = settings.FastFirstRetry,
				                                                MaxRetryInterval     = ToOptionalTimeSpan(settings.MaxRetryInterval)
			                                                },
			_ => new NoRetryPendingTaskRunnerConfig()
		};

		// The Normal schedule is always written from the top-level strings; if both are empty its
		// intervals are zero.
		ConvertSchedules(res, PendingTask.SchedulePriority.Normal, settings.InitialInterval, settings.MinInterval);
		// The other priorities get an entry only when their schedule element is present.
		ConvertSchedules(res, PendingTask.SchedulePriority.High, settings.HighPrioritySchedule);
		ConvertSchedules(res, PendingTask.SchedulePriority.AboveNormal, settings.AboveNormalPrioritySchedule);
		ConvertSchedules(res, PendingTask.SchedulePriority.BelowNormal, settings.BelowNormalPrioritySchedule);
		ConvertSchedules(res, PendingTask.SchedulePriority.Lowest, settings.LowestPrioritySchedule);

		// These shared settings are copied after the switch because it builds a fresh config that
		// lacks them.
		res.MaxConcurrency             = settings.MaxConcurrency;
		res.RequireAvailableComms      = settings.RequireAvailableComms;
		res.RequireAvailableNetwork    = settings.RequireAvailableNetwork;
		res.RequireSessionStarted      = settings.RequireSessionStarted;
		res.AbandonTasksAtSessionEnd   = settings.AbandonTasksAtSessionEnd;
		res.Name                       = settings.Name;

		return res;
	}

	private void ConvertSchedules(BasePendingTaskRunnerConfig config,
	                              PendingTask.SchedulePriority priority,
	                              Schedule?                    schedule)
	{
		if(schedule != null)
		{
			ConvertSchedules(config, priority, schedule.InitialInterval, schedule.MinInterval);
		}
	}

	private void ConvertSchedules(BasePendingTaskRunnerConfig  config,
	                              PendingTask.SchedulePriority priority,
	                              string?                      initialInterval,
	                              string?                      minInterval)
	{
		var sched = new ScheduleConfig
		            {
			            Priority        = priority,
			            InitialInterval = ToTimeSpan(initialInterval),
			            MinInterval     = ToTimeSpan(minInterval)
		            };
		// The indexer overwrites, so a later call for the same priority replaces the earlier
		// schedule.
		config.Schedules[priority] = sched;
	}

	private TimeSpan ToTimeSpan(string? s)
	{
		// Strings are ISO 8601 durations as XmlConvert reads them, e.g. "PT1M30S" becomes 90
		// seconds; null or empty becomes zero and malformed text throws FormatException.
		return string.IsNullOrEmpty(s) ? TimeSpan.Zero : global::System.Xml.XmlConvert.ToTimeSpan(s);
	}

	private TimeSpan? ToOptionalTimeSpan(string? s)
	{
		// Empty input yields null here, so MaxRetryInterval stays unset instead of becoming zero.
		return string.IsNullOrEmpty(s) ? null : global::System.Xml.XmlConvert.ToTimeSpan(s);
	}
}
