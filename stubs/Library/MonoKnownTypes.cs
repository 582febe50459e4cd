// Mono workaround, used by ServiceWrapper and by the application server stand-in: Mono's WCF
// ignores [ServiceKnownType] on synchronous operations, so an object that holds an object[]
// fails to serialize. Each operation's serializer is made with that operation's own known types.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel.Description;

namespace KactusDiscovery
{
    public static class MonoKnownTypes
    {
        public static void Apply(ContractDescription contract)
        {
            foreach (OperationDescription operation in contract.Operations)
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new OperationBehavior(operation));
            }
        }

        class OperationBehavior : DataContractSerializerOperationBehavior
        {
            readonly OperationDescription operation;

            public OperationBehavior(OperationDescription operation) : base(operation)
            {
                this.operation = operation;
            }

            public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
            {
                return base.CreateSerializer(type, name, ns, operation.KnownTypes);
            }
        }
    }
}
