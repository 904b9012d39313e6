using System.ServiceProcess;

namespace EraserService
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[]
			{
				new EraserService()
			};
            // Blocks until the service stops; the service control manager must launch this.
            ServiceBase.Run(ServicesToRun);
        }
    }
}
