using Owin;

namespace FenveRia.ServiceManagerService {
    /// <summary>
    /// The web app that WebApp.Start serves: every request goes to Nancy (the Bootstrapper and MainMod).
    /// </summary>
    public class Startup {
        public void Configuration(IAppBuilder app) {
            app.UseNancy();
        }
    }
}
