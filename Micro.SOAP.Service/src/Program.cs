using System;
using System.ServiceModel;
using System.Threading;
using DevTrends.WCFDataAnnotations;

namespace Micro.SOAP.Service
{
    /// <summary>
    /// Hosts AppService at the endpoints that App.config gives it, until the process is stopped.
    /// </summary>
    public class Program
    {
        public static void Main()
        {
            var host = new ServiceHost(typeof(AppService));
            // Mono's host does not read service behaviours from the class's attributes.
            if (host.Description.Behaviors.Find<ValidateDataAnnotationsBehavior>() == null)
            {
                host.Description.Behaviors.Add(new ValidateDataAnnotationsBehavior());
            }
            // One AppService, and so one context, a call, as WCF gives on a binding without
            // sessions; Mono's host would otherwise serve every call from one instance.
            host.Description.Behaviors.Find<ServiceBehaviorAttribute>().InstanceContextMode = InstanceContextMode.PerCall;
            host.Open();
            foreach (var endpoint in host.Description.Endpoints)
            {
                Console.WriteLine(endpoint.Address);
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
