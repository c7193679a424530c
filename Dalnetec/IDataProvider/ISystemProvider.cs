/*
 * WCF contract for the systems that other providers take a systemId for, each with a name and
 * description; it supports add, edit, bulk delete, reorder, and reads by id or of all.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Dalnetec.Model;

namespace Dalnetec.IDataProvider
{
    [ServiceContract]
    public interface ISystemProvider
    {
        [OperationContract]
        bool Add(string name, string description);

        [OperationContract]
        bool EditById(Guid id, string name, string description);

        [OperationContract]
        bool DeleteByIds(Guid[] ids);

        [OperationContract]
        bool SetOrderByIds(Guid[] ids);

        [OperationContract]
        SystemModel GetById(Guid id);

        [OperationContract]
        IList<SystemModel> GetAll();
    }
}
