/*
 * Lists the properties of a type or an object through reflection. Each property becomes a two-item
 * ArrayList of name and value, and these rows are collected in an outer ArrayList.
 * GetAllStaticProperty reads only the public static properties whose declared type equals a given
 * type. GetAllProperty reads the public properties of an instance and puts null in place of
 * indexer values. The two methods share no state, and a null argument throws an Exception carrying
 * Resource.ERR_ARGUMENT.
 */
using MyClassLibrary.Properties;
using System;
using System.Collections;

namespace MyClassLibrary.TOOL
{
    public static class ClassProperty
    {
        /// <summary>
        /// スタティックベースプロパティ値取得
        /// </summary>
        /// <param name="oClass">Type</param>
        /// <param name="oValue">Tpye</param>
        /// <returns>プロパティ値</returns>
        public static ArrayList GetAllStaticProperty(Type oClass = null, Type oValue = null)
        {
            ArrayList arReturn = null;
            ArrayList arRecords = null;

            try
            {
                // 引数チェック
                if (oClass == null)
                {
                    throw new Exception(Resource.ERR_ARGUMENT);
                }

                if (oValue == null)
                {
                    throw new Exception(Resource.ERR_ARGUMENT);
                }

                // 戻り値コレクション作成
                arReturn = new ArrayList();

                // クラスのプロパティを取得
                System.Reflection.PropertyInfo[] pros = null;
                // Without FlattenHierarchy, static properties declared on base classes are not
                // returned, only those declared on oClass itself.
                pros = oClass.GetProperties(System.Reflection.BindingFlags.Static|System.Reflection.BindingFlags.Public);

                // StaticかつPublicのプロパティと値を取得する
                foreach (System.Reflection.PropertyInfo info in pros)
                {
                    // 指定なら
                    if (info.PropertyType == oValue)
                    {
                        // The match is exact type equality: with oValue set to typeof(object), a
                        // string property is skipped.
                        arRecords = new ArrayList();
                        arRecords.Add(info.Name); // プロパティ
                        // For a static property, reflection ignores the target argument, so
                        // passing oValue still reads the static value; a getter's exception comes
                        // out wrapped in TargetInvocationException.
                        arRecords.Add(info.GetValue(oValue)); // プロパティ値
                        arReturn.Add(arRecords);
                    }
                }
            }
            catch
            {
                throw;
            }

            return arReturn;
        }

        /// <summary>
        /// 取得クラスのプロパティ値取得
        /// </summary>
        /// <param name="oClass">取得クラス</param>
        /// <returns>プロパティ値</returns>
        public static ArrayList GetAllProperty(object oClass = null)
        {
            ArrayList arReturn = null;
            ArrayList arRecords = null;

            try
            {
                // 引数チェック
                if (oClass == null)
                {
                    throw new Exception(Resource.ERR_ARGUMENT);
                }

                // 戻り値コレクション作成
                arReturn = new ArrayList();

                // クラスのプロパティを取得
                foreach (System.Reflection.PropertyInfo info in oClass.GetType().GetProperties())
                {
                    // GetProperties with no flags returns public instance and public static
                    // properties of the runtime type, so static ones are listed too; each row is a
                    // new list.
                    arRecords = new ArrayList();
                    arRecords.Add(info.Name); // プロパティ

                    // Reading a property with index parameters without giving index values would
                    // throw TargetParameterCountException, so such properties are not read.
                    if (info.GetIndexParameters().Length == 0)
                    {
                        // インデックスパラメータをもたない場合
                        arRecords.Add(info.GetValue(oClass)); // プロパティ値
                    }
                    else
                    {
                        // インデックスパラメータを持つ場合
                        // An indexer has no single value without an index, so its value is null.
                        // プロパティ値
                        arRecords.Add(null);
                    }

                    arReturn.Add(arRecords);
                }
            }
            catch
            {
                throw;
            }

            return arReturn;
        }
    }
}
