// Stands in for Z.EntityFramework.Extensions: BulkInsert, BulkUpdate, BulkDelete and
// BulkSaveChanges on a DbContext or one of its DbSets. Each call writes its rows at once through
// Entity Framework (add, attach as modified, remove, then SaveChanges), so the rows are in the
// database when the call returns, inside the caller's transaction where one is open. The callers
// reach these methods without importing a namespace, so the class stands in the global namespace.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Linq;

public static class DbContextExtensions
{
    public static void BulkInsert<T>(this DbSet<T> set, IEnumerable<T> entities) where T : class
    {
        ContextOf(set).BulkInsert(entities);
    }

    public static void BulkUpdate<T>(this DbSet<T> set, IEnumerable<T> entities) where T : class
    {
        ContextOf(set).BulkUpdate(entities);
    }

    public static void BulkDelete<T>(this DbSet<T> set, IEnumerable<T> entities) where T : class
    {
        ContextOf(set).BulkDelete(entities);
    }

    public static void BulkInsert<T>(this DbContext context, IEnumerable<T> entities) where T : class
    {
        List<T> list = entities.ToList();
        if (list.Count == 0)
        {
            return;
        }
        context.Set<T>().AddRange(list);
        context.SaveChanges();
    }

    public static void BulkUpdate<T>(this DbContext context, IEnumerable<T> entities) where T : class
    {
        List<T> list = entities.ToList();
        if (list.Count == 0)
        {
            return;
        }
        foreach (T entity in list)
        {
            T tracked = Track(context, entity);
            if (ReferenceEquals(tracked, entity))
            {
                context.Entry(entity).State = EntityState.Modified;
            }
            else
            {
                // Another instance with the same key is tracked already: take over the values.
                context.Entry(tracked).CurrentValues.SetValues(entity);
            }
        }
        context.SaveChanges();
    }

    public static void BulkDelete<T>(this DbContext context, IEnumerable<T> entities) where T : class
    {
        List<T> list = entities.ToList();
        if (list.Count == 0)
        {
            return;
        }
        foreach (T entity in list)
        {
            context.Set<T>().Remove(Track(context, entity));
        }
        context.SaveChanges();
    }

    public static void BulkSaveChanges(this DbContext context)
    {
        context.SaveChanges();
    }

    // A DbSet does not show its context; EF keeps it as _internalSet._internalContext.Owner.
    private static DbContext ContextOf<T>(DbSet<T> set) where T : class
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        object internalSet = typeof(DbSet<T>).GetField("_internalSet", flags).GetValue(set);
        FieldInfo contextField = null;
        for (Type type = internalSet.GetType(); contextField == null; type = type.BaseType)
        {
            contextField = type.GetField("_internalContext", flags);
        }
        object internalContext = contextField.GetValue(internalSet);
        return (DbContext)internalContext.GetType().GetProperty("Owner", flags).GetValue(internalContext, null);
    }

    // Returns the instance the context tracks for the entity's key, attaching the entity when
    // none is tracked.
    private static T Track<T>(DbContext context, T entity) where T : class
    {
        if (context.Entry(entity).State != EntityState.Detached)
        {
            return entity;
        }
        ObjectContext objectContext = ((IObjectContextAdapter)context).ObjectContext;
        EntitySet entitySet = objectContext.CreateObjectSet<T>().EntitySet;
        EntityKey key = objectContext.CreateEntityKey(entitySet.EntityContainer.Name + "." + entitySet.Name, entity);
        ObjectStateEntry entry;
        if (objectContext.ObjectStateManager.TryGetObjectStateEntry(key, out entry) && entry.Entity != null)
        {
            return (T)entry.Entity;
        }
        context.Set<T>().Attach(entity);
        return entity;
    }
}
