/*
 * Holds an entity type and a model type as a pair, set through the constructor or the properties.
 */
using System;

namespace Micro.Repository.Core
{
    public class RepositoryCache
    {
        public RepositoryCache()
        {

        }

        public RepositoryCache(Type entity, Type model)
        {
            Entity = entity;
            Model = model;
        }

        public Type Entity { get; set; }
        public Type Model { get; set; }
    }
}
