/*
 * The request factory of the single-player context, and the base of the online one: it relates
 * each request contract of the code to the class that serves it, so that Create hands out a fresh
 * request of that class. The relations are the request classes of this assembly: each concrete
 * request class with a public parameterless constructor serves every contract of the code it
 * implements. A contract served by several classes goes to the one of the preferred kind: for
 * the single-player context, a request to the web-services Photon server (PhotonServiceRequest);
 * short of one, to a class that is no request to the online services room (BaseService).
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;

internal class ServiceRequestFactory : Svelto.ServiceLayer.ServiceRequestFactory
{
    private static readonly MethodInfo AddRelationMethod = FindAddRelation();

    private static readonly Dictionary<Type, Dictionary<Type, Type>> RelationsByPreference = new Dictionary<Type, Dictionary<Type, Type>>();

    public ServiceRequestFactory() : this(typeof(PhotonServiceRequest))
    {
    }

    protected ServiceRequestFactory(Type preferredKind)
    {
        foreach (KeyValuePair<Type, Type> relation in Relations(preferredKind))
        {
            AddRelationMethod.MakeGenericMethod(relation.Key, relation.Value).Invoke(this, null);
        }
    }

    private static Dictionary<Type, Type> Relations(Type preferredKind)
    {
        Dictionary<Type, Type> relations;
        if (RelationsByPreference.TryGetValue(preferredKind, out relations))
        {
            return relations;
        }
        relations = new Dictionary<Type, Type>();
        foreach (Type type in typeof(ServiceRequestFactory).Assembly.GetTypes())
        {
            if (!type.IsClass || type.IsAbstract || type.ContainsGenericParameters
                || !typeof(IServiceRequest).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
            {
                continue;
            }
            foreach (Type contract in type.GetInterfaces())
            {
                if (contract.Namespace != null && contract.Namespace.StartsWith("Svelto"))
                {
                    continue;
                }
                Type served;
                if (!relations.TryGetValue(contract, out served) || Preference(type, preferredKind) > Preference(served, preferredKind))
                {
                    relations[contract] = type;
                }
            }
        }
        RelationsByPreference.Add(preferredKind, relations);
        return relations;
    }

    private static int Preference(Type type, Type preferredKind)
    {
        return preferredKind.IsAssignableFrom(type) ? 2 : typeof(BaseService).IsAssignableFrom(type) ? 0 : 1;
    }

    private static MethodInfo FindAddRelation()
    {
        foreach (MethodInfo method in typeof(Svelto.ServiceLayer.ServiceRequestFactory).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            if (method.Name == "AddRelation" && method.GetGenericArguments().Length == 2)
            {
                return method;
            }
        }
        return null;
    }
}
