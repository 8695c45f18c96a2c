/*
 * Wraps two SimpleSQL databases behind static helpers that log and swallow every exception: a
 * static one used here only for reads, and a dynamic one for reads and writes. Each manager is
 * found once by scene tag and cached. Reads return null when an exception is thrown. The id-based
 * helpers build SQL with the entity class name as the table name. The user-table helpers combine a
 * lookup with an update, insert or delete.
 */
using System.Collections.Generic;
using SimpleSQL;
using UnityEngine;

public class DBHelper {

  static SimpleSQLManager staticDbManager;
  public static SimpleSQLManager StaticDb {
    get {
      // Unity's overloaded null check also treats a destroyed manager as null, so the lookup
      // reruns after the tagged object is destroyed.
      if(staticDbManager == null) {
        // Needs an object tagged StaticDb that carries a SimpleSQLManager component in the loaded
        // scene.
        staticDbManager = GameObject.FindGameObjectWithTag("StaticDb").GetComponent<SimpleSQLManager>();
      }
      return staticDbManager;
    }
  }

  static SimpleSQLManager dynamicDbManager;
  public static SimpleSQLManager DynamicDb {
    get {
      if(dynamicDbManager == null) {
        dynamicDbManager = GameObject.FindGameObjectWithTag("DynamicDb").GetComponent<SimpleSQLManager>();
      }
      return dynamicDbManager;
    }
  }

  /// <summary>
  /// 静态数据库-条件查询
  /// </summary>
  /// <typeparam name="T">实体类型</typeparam>
  /// <param name="sql">SQL语句</param>
  /// <returns></returns>
  public static T StaticQuery<T>(string sql) where T : class, new() {
    // Starts as null so that a thrown query returns null after the error is logged.
    T item = default(T);
    bool found = false;
    try {
      item = StaticDb.QueryFirstRecord<T>(out found, sql);
    }
    catch(System.Exception e) {
      Debug.Log("StaticDb.Query error from table : " + typeof(T).Name + "  message : " + e.Message);
    }
    return item;
  }

  /// <summary>
  /// 静态数据库-查询全部
  /// </summary>
  /// <typeparam name="T">实体类型</typeparam>
  /// <param name="sql">SQL语句</param>
  /// <returns></returns>
  public static List<T> StaticQueryAll<T>(string sql) where T : class, new() {
    // Returns null, not an empty list, when the query throws, so callers must check for null
    // before iterating.
    try {
      return StaticDb.Query<T>(sql);
    }
    catch(System.Exception e) {
      Debug.Log("StaticDb.QueryAll error from table : " + typeof(T).Name + "  message : " + e.Message);
    }
    return null;
  }

  /// <summary>
  /// 动态数据库-条件查询
  /// </summary>
  /// <typeparam name="T">表对应的实体类</typeparam>
  /// <param name="sql"></param>
  /// <returns></returns>
  public static T DynamicQuery<T>(string sql) where T : class, new() {
    T item = default(T);
    bool found = false;
    try {
      item = DynamicDb.QueryFirstRecord<T>(out found, sql);
    } catch (System.Exception e) {
      Debug.Log("DynamicDb.Query error from table : " + typeof(T).Name + "  message : " + e.Message);
    }

    return item;
  }

  /// <summary>
  /// 动态数据库-条件查询(ID)
  /// </summary>
  /// <typeparam name="T">表对应的实体类</typeparam>
  /// <param name="id"></param>
  /// <returns></returns>
  public static T DynamicQuery<T>(int id) where T : class, new() {
    // The table name is the entity's class name: DynamicQuery<User>(7) runs select * from User
    // where id = 7.
    return DynamicQuery<T>(string.Format("select * from {0} where id = {1}", typeof(T).Name, id));
  }

  /// <summary>
  /// 动态数据库-查询所有
  /// </summary>
  /// <typeparam name="T">对应表名的实体类</typeparam>
  /// <param name="sql">SQL语句</param>
  /// <returns></returns>
  public static List<T> DynamicQueryAll<T>(string sql) where T : class, new() {
    try {
      return DynamicDb.Query<T>(sql);
    }
    catch(System.Exception e) {
      Debug.Log("DynamicDb.QueryAll error from table : " + typeof(T).Name + "  message : " + e.Message);
    }

    return null;
  }

  /// <summary>
  /// 动态数据库-插入
  /// </summary>
  /// <typeparam name="T">对应表名的实体类</typeparam>
  /// <param name="item">表模型实例</param>
  public static void Insert<T>(T item) where T : class, new() {
    try {
      DynamicDb.Insert(item);
    } catch (System.Exception e) {
      Debug.Log("DynamicDb.Insert error from table : " + typeof(T).Name + "  message : " + e.Message);
    }
  }

  /// <summary>
  /// 动态数据库-插入集合
  /// </summary>
  /// <typeparam name="T">对应表名的实体类</typeparam>
  /// <param name="collection">再集合泛型表模型实例</param>
  public static void InsertAll<T>(List<T> collection) where T : class, new() {
    try {
      DynamicDb.InsertAll(collection);
    }
    catch(System.Exception e) {
      Debug.Log("DynamicDb.InsertAll error from table : " + typeof(T).Name + "  message : " + e.Message);
    }
  }

  /// <summary>
  /// 动态数据库-更新
  /// </summary>
  /// <typeparam name="T">对应表名的实体类</typeparam>
  /// <param name="item">表模型实例</param>
  public static void Update<T>(T item) where T : class, new() {
    try {
      DynamicDb.UpdateTable(item);
    }
    catch(System.Exception e) {
      Debug.Log("DynamicDb.Update error from table : " + typeof(T).Name + "  message : " + e.Message);
    }
  }

  /// <summary>
  /// 动态数据库-删除
  /// </summary>
  /// <typeparam name="T">对应表名的实体类</typeparam>
  /// <param name="id">记录ID</param>
  public static void Delete<T>(int id) where T : class, new() {
    // Deletion goes through a lookup first because the record object itself is handed to
    // SimpleSQL. When no row matches, nothing is deleted and only a log line is written.
    T t = DynamicQuery<T>(string.Format("select * from {0} where id = {1}", typeof(T).Name, id.ToString()));
    if(t != null) {
      DynamicDb.Delete(t);
    }
    else {
      Debug.Log("DynamicDb.Delete error from table : " + typeof(T).Name + "  not found obj");
    }
  }

  /// <summary>
  /// Upserts the status of one user row. An existing row gets its Status changed; otherwise a new
  /// row with this id and status is inserted. Logout, for example, writes id 5 as "0" this way.
  /// </summary>
  public static void ModifyUserTable(int id, string status) {
    User user = DynamicQuery<User>(string.Format("select * from user where id = {0}", id));
    if(user != null) {
      user.Status = status;
      Update(user);
    }
    else {
      user = new User() { ID = id, Status = status };
      Insert(user);
    }
  }
  
  /// <summary>
  /// Removes the user row with this id if present. The row is looked up here and again inside
  /// Delete.
  /// </summary>
  public static void CleanUserTable(int id) {
    User user = DynamicQuery<User>(string.Format("select * from user where id = {0}", id));
    if(user != null) {
      Delete<User>(user.ID);
    }

  }
}
