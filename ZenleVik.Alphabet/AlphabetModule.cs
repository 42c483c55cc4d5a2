using System.Configuration;
using Autofac;
using Caliburn.Micro;
using ZenleVik.Alphabet.Application;
using ZenleVik.Alphabet.Application.Options;
using ZenleVik.Alphabet.Data;
using ZenleVik.Alphabet.Domain;
using ZenleVik.Alphabet.Framework;
using ZenleVik.Alphabet.ViewModels;
using ZenleVik.Shared.Application;
using ZenleVik.Shared.Classes;
using ZenleVik.Shared.Framework;
using ZenleVik.Shared.Interfaces;

namespace ZenleVik.Alphabet
{
    /// <summary>
    /// Module-wide setup of the alphabet program.
    /// </summary>
    public class AlphabetModule : ApplicationModule
    {
        /// <summary>
        /// The culture comes first: SoundConstants and the repositories fix their paths from it
        /// on first use. The registration state is set before any screen can show.
        /// </summary>
        public static void Initialise()
        {
            Culture.CurrentCulture = ConfigurationManager.AppSettings["Culture"];

            // SQLite creates the database file but not its folder.
            IOService.CreateDirectory(IOService.GetBasePath());
            BaseInitialise();

            LogManager.GetLog = type => new DebugLogger(type);
            IoC.Initialise(BuildContainer());

            new DatabaseUpgrader().PerformDbUpdates();

            CheckRegistration();
        }

        /// <summary>
        /// Applies the font to every screen, when it is installed on this machine.
        /// </summary>
        public static void SetFontFamily(string fontFamily)
        {
            if (!string.IsNullOrWhiteSpace(fontFamily) && FontService.IsFontInstalled(fontFamily))
            {
                new FontSetter().ApplyFontFamily(fontFamily);
            }
        }

        private static IContainer BuildContainer()
        {
            var builder = new ContainerBuilder();

            builder.RegisterType<WordRepository>().As<IWordRepository>();
            builder.RegisterType<ImageRepository>().As<IImageRepository>();
            builder.RegisterType<SoundRepository>().As<ISoundRepository>();
            builder.RegisterType<OptionRepository>().As<IOptionRepository>();
            builder.RegisterType<VideoRepository>().As<IVideoRepository>();
            builder.RegisterType<PhonemeRepository>().As<IPhonemeRepository>();

            builder.RegisterType<WordServices>();
            builder.RegisterType<ImageServices>();
            builder.RegisterType<SoundServices>();
            builder.RegisterType<VideoServices>();
            builder.RegisterType<OptionServices>();

            // Registration and the screens must share one registration state and one set of options.
            builder.RegisterType<GeneralOptions>().AsSelf().As<IApplicationFirstUse>().SingleInstance();
            builder.RegisterType<AlphabetApplication>().AsSelf().As<ApplicationDetails>().SingleInstance();

            builder.RegisterType<IOService>();
            builder.RegisterType<RegistrationService>();
            builder.RegisterType<UpdateChecker>();
            builder.RegisterType<FontService>();
            builder.RegisterType<DialogService>().As<IDialogService>().SingleInstance();
            builder.RegisterType<WindowManager>().As<IWindowManager>().SingleInstance();
            builder.RegisterType<EventAggregator>().As<IEventAggregator>().SingleInstance();

            builder.RegisterAssemblyTypes(typeof(AlphabetModule).Assembly, typeof(BaseViewModel).Assembly)
                .Where(type => type.Name.EndsWith("ViewModel"));
            // ViewModelFactory.GetViewModel(name) finds a screen by its type name.
            builder.RegisterAssemblyTypes(typeof(AlphabetModule).Assembly, typeof(BaseViewModel).Assembly)
                .AssignableTo<BaseViewModel>().Named<BaseViewModel>(type => type.Name);

            // The shell is one; word setup is shown again after an edit, whose handlers update its list.
            builder.RegisterType<AppViewModel>().SingleInstance();
            builder.RegisterType<SetupWordsViewModel>().AsSelf().Named<BaseViewModel>(nameof(SetupWordsViewModel)).SingleInstance();

            return builder.Build();
        }
    }
}
