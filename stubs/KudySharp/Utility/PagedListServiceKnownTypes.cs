// 代替 KudySharp 框架时补的 WCF 辅助（无包源提供）：让返回 IPagedList<T> 的服务操作能经 WCF 传输。
// 服务契约把返回类型写成 IPagedList<T>，DataContractSerializer 把接口当作 object，实际的 PagedList<T>
// 必须是该操作的已知类型。Mono 6.8 的消息格式化器对同步操作不使用 OperationDescription.KnownTypes
// （[ServiceKnownType] 因而也无效），只在操作带有 DataContractSerializerOperationBehavior 时调用其
// CreateSerializer；所以这里给每个需要的操作换上一个在 CreateSerializer 中补上已知类型的行为。
// 服务端在 ServiceHost.Open 之前、客户端在 ChannelFactory.CreateChannel 之前对契约调用 Apply。
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Xml;

namespace KudySharp.Utility
{
    internal static class PagedListServiceKnownTypes
    {
        /// <summary>
        /// 对契约中参数或返回值为 IPagedList&lt;X&gt; 的操作，把 PagedList&lt;X&gt;（以及操作已声明的
        /// [ServiceKnownType]）交给该操作的序列化器
        /// </summary>
        public static void Apply(ContractDescription contract)
        {
            foreach (OperationDescription operation in contract.Operations)
            {
                List<Type> knownTypes = new List<Type>(operation.KnownTypes);
                foreach (MessageDescription message in operation.Messages)
                {
                    List<Type> types = message.Body.Parts.Select(p => p.Type).ToList();
                    if (message.Body.ReturnValue != null)
                        types.Add(message.Body.ReturnValue.Type);
                    foreach (Type type in types)
                    {
                        if (type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IPagedList<>))
                            knownTypes.Add(typeof(PagedList<>).MakeGenericType(type.GetGenericArguments()));
                    }
                }
                DataContractSerializerOperationBehavior old = operation.Behaviors.Find<DataContractSerializerOperationBehavior>();
                if (knownTypes.Count == 0 || old is KnownTypesSerializerBehavior)
                    continue;
                // .NET 的操作默认带一个 DataContractSerializerOperationBehavior（换掉它）；Mono 的没有
                if (old != null)
                    operation.Behaviors.Remove(old);
                DataContractFormatAttribute format = old != null
                    ? old.DataContractFormatAttribute
                    : (DataContractFormatAttribute)Attribute.GetCustomAttribute(operation.SyncMethod ?? operation.BeginMethod, typeof(DataContractFormatAttribute))
                      ?? new DataContractFormatAttribute();
                operation.Behaviors.Add(new KnownTypesSerializerBehavior(operation, format, knownTypes));
            }
        }

        private sealed class KnownTypesSerializerBehavior : DataContractSerializerOperationBehavior
        {
            private readonly List<Type> extraKnownTypes;

            public KnownTypesSerializerBehavior(OperationDescription operation, DataContractFormatAttribute format, IEnumerable<Type> extraKnownTypes)
                : base(operation, format)
            {
                this.extraKnownTypes = extraKnownTypes.Distinct().ToList();
            }

            private IList<Type> Merge(IList<Type> knownTypes)
            {
                return (knownTypes ?? new List<Type>()).Concat(this.extraKnownTypes).Distinct().ToList();
            }

            public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
            {
                return base.CreateSerializer(type, name, ns, this.Merge(knownTypes));
            }

            public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<Type> knownTypes)
            {
                return base.CreateSerializer(type, name, ns, this.Merge(knownTypes));
            }
        }
    }
}
