// Stand-in for the DevTrends.WCFDataAnnotations package, which no registry serves here.
// Before each operation runs, its request arguments are checked against their data annotations,
// and a fault listing the failures is answered instead when any fails.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace DevTrends.WCFDataAnnotations
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ValidateDataAnnotationsBehavior : Attribute, IServiceBehavior
    {
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcher channel in serviceHostBase.ChannelDispatchers)
            {
                foreach (var operation in channel.Endpoints.SelectMany(e => e.DispatchRuntime.Operations))
                {
                    operation.Invoker = new ValidatingInvoker(operation.Invoker);
                }
            }
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
            Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }
    }

    internal class ValidatingInvoker : IOperationInvoker
    {
        private readonly IOperationInvoker inner;

        public ValidatingInvoker(IOperationInvoker inner)
        {
            this.inner = inner;
        }

        public bool IsSynchronous { get { return inner.IsSynchronous; } }

        public object[] AllocateInputs()
        {
            return inner.AllocateInputs();
        }

        public object Invoke(object instance, object[] inputs, out object[] outputs)
        {
            var errors = new List<ValidationResult>();
            foreach (var input in inputs.Where(i => i != null))
            {
                Validator.TryValidateObject(input, new ValidationContext(input), errors, true);
            }
            if (errors.Count > 0)
            {
                throw new FaultException(string.Join(Environment.NewLine, errors.Select(e => e.ErrorMessage)));
            }
            return inner.Invoke(instance, inputs, out outputs);
        }

        /// <summary>
        /// In this stub asynchronous calls reach the service unchecked, while the package checks
        /// the arguments before either kind of call.
        /// </summary>
        public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state)
        {
            return inner.InvokeBegin(instance, inputs, callback, state);
        }

        public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result)
        {
            return inner.InvokeEnd(instance, out outputs, result);
        }
    }
}
