/*
 * A lazily created single instance maps each registered entity by its soleID, so callers reach the
 * registry only through Instance().
 */
using System.Collections.Generic;

/// <summary>
/// The entities on the sea by soleID.
/// </summary>
public class EntityManager
{
    static EntityManager instance;

    Dictionary<string, BaseGameEntity> entities = new Dictionary<string, BaseGameEntity>();

    public static EntityManager Instance()
    {
        if (instance == null)
        {
            instance = new EntityManager();
        }
        return instance;
    }

    public void RegisterEntity(BaseGameEntity entity)
    {
        // Indexer assignment, so a second entity with the same soleID replaces the first without
        // throwing.
        entities[entity.soleID] = entity;
    }

    public void RemoveEntity(BaseGameEntity entity)
    {
        entities.Remove(entity.soleID);
    }

    public void Clear()
    {
        entities.Clear();
    }
}
