/*
 * Stores and queries permission codes in two tables, one for back-end function codes and one for
 * front-end function codes, plus per-operator grants that link a code to an operator pk. Each data
 * method opens a short-lived database context and disposes it before returning, so returned
 * entities are no longer tracked by any context. The two Init methods parse an XML resource, cache
 * a snapshot of the matching code table and make sure a root code row exists. They then walk the
 * XML tree recursively, inserting missing codes, pruning duplicates and replacing codes whose name
 * changed. The recursive walk reads only the cached snapshot, so it depends on the Init method
 * loading it first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using GarviTro.Resource;

namespace GarviTro.BLL.SystemManagement
{
    /// <summary>
    /// Reached through the static Instance, so values cached by an Init call stay on that one
    /// shared object for later calls.
    /// </summary>
    public class AuthorityManager
    {
        /// <summary>
        /// Created once when the type is initialized; every caller of Instance receives this same
        /// object.
        /// </summary>
        private static AuthorityManager instance = new AuthorityManager();
        public static AuthorityManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return instance; }
        }

        /// <summary>
        /// Snapshot of the back-end code table, taken by InitBackgroundAuthority before the walk.
        /// Rows inserted or deleted during the walk are not reflected in it.
        /// </summary>
        private List<sys_back_func_code> hqxqlist;
        /// <summary>
        /// Same snapshot role for the front-end code table, filled by InitFrontAuthority.
        /// </summary>
        private List<sys_front_func_code> qtxqlist;

        #region 后台权限

        /// <summary>
        /// Loads every back-end code row with no filter, so rows with any i_delete value are
        /// included.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<sys_back_func_code> GetHtqxList()
        {
            List<sys_back_func_code> list = null;

            using (zenraren_vip_proEntitiesConn pConn = new zenraren_vip_proEntitiesConn())
            {
                list = pConn.sys_back_func_code.ToList();
            }

            return list;
        }

        /// <summary>
        /// Returns only the direct children of the back-end root "0201", which
        /// InitBackgroundAuthority assigns as parent to the top-level XML nodes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<sys_back_func_code> getHtqxParentLevelList()
        {
            List<sys_back_func_code> list = null;

            using (zenraren_vip_proEntitiesConn pConn = new zenraren_vip_proEntitiesConn())
            {
                list = pConn.sys_back_func_code.Where(q => q.v_parent_no == "0201").ToList();
            }

            return list;
        }

        /// <summary>
        /// Front-end counterpart, returning the direct children of the root "0101".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<sys_front_func_code> getQtqxParentLevelList()
        {
            List<sys_front_func_code> list = null;

            using (zenraren_vip_proEntitiesConn dConn = new zenraren_vip_proEntitiesConn())
            {
                list = dConn.sys_front_func_code.Where(q => q.v_parent_no == "0101").ToList();
            }

            return list;
        }

        /// <summary>
        /// Inserts one row and reports success as whether SaveChanges wrote at least one row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddHqxq(sys_back_func_code model)
        {
            bool result = false;

            using (zenraren_vip_proEntitiesConn pConn = new zenraren_vip_proEntitiesConn())
            {
                pConn.sys_back_func_code.Add(model);

                result = pConn.SaveChanges() > 0;
            }

            return result;
        }

        /// <summary>
        /// Removes every back-end row carrying this code number, not just one. When nothing
        /// matches, SaveChanges still runs but writes nothing, so the result is false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteHtqx(string no)
        {
            bool result = false;

            List<sys_back_func_code> list = null;

            using (zenraren_vip_proEntitiesConn pConn = new zenraren_vip_proEntitiesConn())
            {
                list = pConn.sys_back_func_code.Where(q => q.v_no == no).ToList();

                if (list != null && list.Count > 0)
                {
                    pConn.sys_back_func_code.RemoveRange(list);
                }

                result = pConn.SaveChanges() > 0;
            }

            return result;
        }

        /// <summary>
        /// Front-end counterpart of removal by code number; zero matches gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteQtqx(string no)
        {
            bool result = false;

            List<sys_front_func_code> list = null;

            using (zenraren_vip_proEntitiesConn pConn = new zenraren_vip_proEntitiesConn())
            {
                list = pConn.sys_front_func_code.Where(q => q.v_no == no).ToList();

                if (list != null && list.Count > 0)
                {
                    pConn.sys_front_func_code.RemoveRange(list);
                }

                result = pConn.SaveChanges() > 0;
            }

            return result;
        }

        /// <summary>
        /// Deletes the front-end rows whose pk matches; the XML walk uses this to prune duplicate
        /// entries one at a time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteQtqx(int pk)
        {
            bool result = false;

            List<sys_front_func_code> list = null;

            using (zenraren_vip_proEntitiesConn pConn = new zenraren_vip_proEntitiesConn())
            {
                list = pConn.sys_front_func_code.Where(q => q.pk == pk).ToList();

                if (list != null && list.Count > 0)
                {
                    pConn.sys_front_func_code.RemoveRange(list);
                }

                result = pConn.SaveChanges() > 0;
            }

            return result;
        }

        /// <summary>
        /// Back-end counterpart of removal by pk; a pk with no row gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteHtqx(int pk)
        {
            bool result = false;

            List<sys_back_func_code> list = null;

            using (zenraren_vip_proEntitiesConn pConn = new zenraren_vip_proEntitiesConn())
            {
                list = pConn.sys_back_func_code.Where(q => q.pk == pk).ToList();

                if (list != null && list.Count > 0)
                {
                    pConn.sys_back_func_code.RemoveRange(list);
                }

                result = pConn.SaveChanges() > 0;
            }

            return result;
        }

        /// <summary>
        /// Returns the matching row, or null when none exists. The entity comes from a disposed
        /// context, so editing it saves nothing unless it is attached to a new context, as
        /// CzyQXUpdate does for grants.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public sys_back_func_code GetHTModel(int pk)
        {
            sys_back_func_code model = null;

            using (zenraren_vip_proEntitiesConn pConn = new zenraren_vip_proEntitiesConn())
            {
                model = pConn.sys_back_func_code.FirstOrDefault(q => q.pk == pk);

                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        /// <summary>
        /// FirstOrDefault has no ordering here, so when several rows share the number, the database
        /// decides which one comes back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public sys_back_func_code GetHTModelByNo(string v_no)
        {
            sys_back_func_code model = null;

            using (zenraren_vip_proEntitiesConn pConn = new zenraren_vip_proEntitiesConn())
            {
                model = pConn.sys_back_func_code.FirstOrDefault(q => q.v_no == v_no);

                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        /// <summary>
        /// Removes one operator's grants for one code. When no such grant exists it returns false
        /// early, without calling SaveChanges.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteCZYQX(string v_no, int upk)
        {
            bool result = false;

            List<sys_oper_auth> list = null;

            using (zenraren_vip_proEntitiesConn pConn = new zenraren_vip_proEntitiesConn())
            {
                list = pConn.sys_oper_auth.Where(q => q.v_qx_no == v_no && q.i_operator_pk == upk).ToList();

                if (list == null || list.Count == 0)
                {
                    return false;
                }

                pConn.sys_oper_auth.RemoveRange(list);

                result = pConn.SaveChanges() > 0;
            }

            return result;
        }

        /// <summary>
        /// Loads the whole front-end code table; InitFrontAuthority caches this result as its
        /// snapshot.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<sys_front_func_code> GetQtqxList()
        {
            List<sys_front_func_code> list = null;

            using (zenraren_vip_proEntitiesConn pConn = new zenraren_vip_proEntitiesConn())
            {
                list = pConn.sys_front_func_code.ToList();
            }

            return list;
        }

        /// <summary>
        /// Front-end insert, used directly and by the XML walk through insertQtqx.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddQtxq(sys_front_func_code model)
        {
            bool result = false;

            using (zenraren_vip_proEntitiesConn pConn = new zenraren_vip_proEntitiesConn())
            {
                pConn.sys_front_func_code.Add(model);

                result = pConn.SaveChanges() > 0;
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public sys_front_func_code GetQTModel(int pk)
        {
            sys_front_func_code model = null;

            using (zenraren_vip_proEntitiesConn pConn = new zenraren_vip_proEntitiesConn())
            {
                model = pConn.sys_front_func_code.FirstOrDefault(q => q.pk == pk);

                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public sys_front_func_code GetQTModelByNo(string v_no)
        {
            sys_front_func_code model = null;

            using (zenraren_vip_proEntitiesConn pConn = new zenraren_vip_proEntitiesConn())
            {
                model = pConn.sys_front_func_code.FirstOrDefault(q => q.v_no == v_no);

                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        /// <summary>
        /// Adds one grant row; the result is true when SaveChanges writes it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CzyQXAdd(sys_oper_auth model)
        {
            bool result = false;

            using (zenraren_vip_proEntitiesConn pConn = new zenraren_vip_proEntitiesConn())
            {
                pConn.sys_oper_auth.Add(model);

                result = pConn.SaveChanges() > 0;
            }

            return result;
        }

        /// <summary>
        /// All rows are saved in a single SaveChanges, so the result is true once any row is
        /// written. An empty list writes nothing and gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CzyQXAddList(List<sys_oper_auth> modelList)
        {
            bool result = false;

            using (zenraren_vip_proEntitiesConn pConn = new zenraren_vip_proEntitiesConn())
            {
                pConn.sys_oper_auth.AddRange(modelList);

                result = pConn.SaveChanges() > 0;
            }

            return result;
        }

        /// <summary>
        /// Updates without reading the row first. Attach followed by marking the entry Modified
        /// makes SaveChanges write every column from the passed model, matched by its key, so
        /// fields left unset overwrite the stored values. A null model returns false before any
        /// context is opened.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CzyQXUpdate(sys_oper_auth model)
        {
            if (model == null)
            {
                return false;
            }

            bool result = false;

            using (zenraren_vip_proEntitiesConn pConn = new zenraren_vip_proEntitiesConn())
            {
                pConn.sys_oper_auth.Attach(model);
                pConn.Entry<sys_oper_auth>(model).State = System.Data.Entity.EntityState.Modified;

                result = pConn.SaveChanges() > 0;
            }

            return result;
        }

        /// <summary>
        /// Deletes one grant by pk and returns false when no row has that pk.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CzyQXDel(int pk)
        {
            bool result = false;

            sys_oper_auth model = null;

            using (zenraren_vip_proEntitiesConn pConn = new zenraren_vip_proEntitiesConn())
            {
                model = pConn.sys_oper_auth.FirstOrDefault(q => q.pk == pk);

                if (model == null)
                {
                    return false;
                }

                pConn.sys_oper_auth.Remove(model);

                result = pConn.SaveChanges() > 0;
            }

            return result;
        }

        /// <summary>
        /// Clears all grants of one operator. An operator with no grants yields false, because
        /// SaveChanges then writes nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteAuthorityByUserPk(int operator_pk)
        {
            bool result = false;

            List<sys_oper_auth> authorityList = null;

            using (zenraren_vip_proEntitiesConn pConn = new zenraren_vip_proEntitiesConn())
            {
                authorityList = pConn.sys_oper_auth.Where(q => q.i_operator_pk == operator_pk).ToList();

                if (authorityList.Count > 0)
                {
                    // The rows are queued in the context, so the SaveChanges that follows
                    // reports these deletions in the returned flag.
                    pConn.sys_oper_auth.RemoveRange(authorityList);
                }

                result = pConn.SaveChanges() > 0;
            }

            return result;
        }

        /// <summary>
        /// Contains on the codes list becomes an IN filter on v_qx_no, so only this operator's
        /// grants for those codes are removed. An empty list matches nothing and returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteAuthorityByFunctionNo(int operator_pk, List<string> codes)
        {
            bool result = false;

            List<sys_oper_auth> authorityList = null;

            using (zenraren_vip_proEntitiesConn pConn = new zenraren_vip_proEntitiesConn())
            {
                authorityList = pConn.sys_oper_auth.Where(q => codes.Contains(q.v_qx_no) && q.i_operator_pk == operator_pk).ToList();

                if (authorityList.Count > 0)
                {
                    pConn.sys_oper_auth.RemoveRange(authorityList);
                }

                result = pConn.SaveChanges() > 0;
            }

            return result;
        }

        /// <summary>
        /// Returns all grant rows of one operator; an operator without grants gets an empty list,
        /// not null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<sys_oper_auth> GetCzyQXList(int userPk)
        {
            List<sys_oper_auth> list = null;

            using (zenraren_vip_proEntitiesConn pConn = new zenraren_vip_proEntitiesConn())
            {
                list = pConn.sys_oper_auth.Where(q => q.i_operator_pk == userPk).ToList();
            }

            return list;
        }

        /// <summary>
        /// Operator pk 0 passes every check without a query. For any other pk the result is true
        /// only when a grant row exists; for example, CheckCZYQX(code, 5) looks for a row with
        /// i_operator_pk 5 and v_qx_no equal to code.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CheckCZYQX(string v_no, int user_pk)
        {
            if (user_pk == 0)
            {
                return true;
            }

            bool result = false;

            sys_oper_auth model = null;

            using (zenraren_vip_proEntitiesConn mConn = new zenraren_vip_proEntitiesConn())
            {
                model = mConn.sys_oper_auth.FirstOrDefault(q => q.v_qx_no == v_no && q.i_operator_pk == user_pk);

                if (model != null)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// The code prefix selects the table: numbers starting with "02" are looked up in the
        /// back-end table and all others in the front-end table, matching the roots "0201" and
        /// "0101" that the Init methods create. An unknown number returns an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetFunctionName(string v_no)
        {
            string funName = "";

            if (v_no.StartsWith("02"))
            {
                using (zenraren_vip_proEntitiesConn pConn = new zenraren_vip_proEntitiesConn())
                {
                    sys_back_func_code model = pConn.sys_back_func_code.FirstOrDefault(q => q.v_no == v_no);

                    if (model != null)
                    {
                        funName = model.v_name;
                    }
                }
            }
            else
            {
                using (zenraren_vip_proEntitiesConn pConn = new zenraren_vip_proEntitiesConn())
                {
                    sys_front_func_code model = pConn.sys_front_func_code.FirstOrDefault(q => q.v_no == v_no);

                    if (model != null)
                    {
                        funName = model.v_name;
                    }
                }
            }

            return funName;
        }

        /// <summary>
        /// Returns the accounts holding a grant for this code, or null rather than an empty list
        /// when no grant exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<base_user_account> GetUserListByAuthorityNo(string v_qx_no)
        {
            List<base_user_account> result = new List<base_user_account>();

            using (zenraren_vip_proEntitiesConn pConn = new zenraren_vip_proEntitiesConn())
            {
                List<sys_oper_auth> list = pConn.sys_oper_auth.Where(q => q.v_qx_no == v_qx_no).ToList();

                if (list == null || list.Count == 0)
                {
                    return null;
                }

                // Operator pks become strings so they can be joined into the SQL text. For
                // example, grants held by operators 3, 3 and 8 give "pk in (3,3,8)"; the repeated
                // value does not add a row.
                List<string> userPkList = list.Select(q => q.i_operator_pk.ToString()).ToList();

                if (userPkList == null || userPkList.Count == 0)
                {
                    return null;
                }

                string sql = string.Format("select * from base_user_account where pk in ({0})", string.Join(",", userPkList));

                result = pConn.base_user_account.SqlQuery(sql).ToList();

                // After the query, accounts whose v_no is "1000" are dropped, so the returned list
                // can be empty even though grants exist.
                result = result.Where(q => q.v_no != "1000").ToList();
            }

            return result;
        }

        #endregion

        #region 初始化后台权限

        /// <summary>
        /// Order matters: the XML is parsed, the table snapshot is taken, the root row is ensured,
        /// and only then does the walk run against the snapshot.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitBackgroundAuthority()
        {
            string ss = Resource.Resource.background_authority;

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(ss);

            // init reads hqxqlist instead of querying the database, so this load must happen
            // before the walk starts.
            hqxqlist = this.GetHtqxList();

            // The root row "0201" with parent "02" is added only when the snapshot lacks it, so
            // repeated start-ups create it once.
            if (hqxqlist.FirstOrDefault(a => a.v_no == "0201") == null)
            {
                sys_back_func_code model = new sys_back_func_code();

                model.i_delete = 0;

                model.v_name = "后台权限";

                model.v_no = "0201";

                model.v_parent_no = "02";

                this.AddHqxq(model);
            }

            // Only node elements directly under root are taken as the top level; deeper levels are
            // reached through each node's children inside init.
            XmlNodeList nodeList = doc.SelectNodes("/root/node");

            if (nodeList != null && nodeList.Count > 0)
            {
                this.init(nodeList, "0201", false);
            }
        }

        /// <summary>
        /// Handles one level of XML nodes and recurses into their children. p_no is the parent code
        /// given to newly inserted rows, and isFront selects the table and snapshot. Nodes with no
        /// attribute collection, such as text or comment nodes, are skipped. A stored row counts as
        /// a match only when both its number and its name equal the node's attributes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void init(XmlNodeList nodeList, string p_no, bool isFront)
        {
            if (nodeList != null && nodeList.Count > 0)
            {
                foreach (XmlNode item in nodeList)
                {
                    if (item.Attributes != null)
                    {
                        string fun_no = item.Attributes["fun_no"].Value;

                        string fun_name = item.Attributes["fun_name"].Value;

                        if (isFront == false)
                        {
                            // Matching is against the snapshot on number and name together, so a
                            // stored row with the same number but a different name is not a match.
                            List<sys_back_func_code> list = hqxqlist.Where(a => a.v_no == fun_no && a.v_name == fun_name).ToList();

                            // When the snapshot holds two or more identical rows, all except the
                            // first are deleted by pk; for example, three rows with the same code
                            // and name are reduced to one.
                            if (list != null && list.Count >= 2)
                            {
                                // The reference comparison with the list's first element keeps
                                // exactly that object and deletes the rest.
                                foreach (sys_back_func_code ss in list)
                                {
                                    // 只保留一个

                                    if (ss != list.FirstOrDefault())
                                    {
                                        this.DeleteHtqx(ss.pk);
                                    }
                                }
                            }

                            // When no row has this number and name, any rows carrying the number
                            // under another name are deleted, and then a fresh row is inserted
                            // under p_no. For example, a stored code A named "Old" and an XML code
                            // A named "New": the lookup finds nothing, the old A row is removed
                            // and A named "New" is inserted.
                            if (list == null || list.Count == 0)
                            {
                                this.DeleteHtqx(fun_no);

                                insertHtqx(fun_no, fun_name, p_no);

                                XmlNodeList innerList = item.ChildNodes;

                                if (innerList != null && innerList.Count > 0)
                                {
                                    // Children are walked with this node's number as their parent
                                    // code.
                                    init(innerList, fun_no, isFront);
                                }
                            }
                            else
                            {
                                // The existing row is kept, but its children are still walked, so
                                // additions or renames deeper in the tree are applied.
                                sys_back_func_code model = list.FirstOrDefault();

                                XmlNodeList innerList = item.ChildNodes;

                                if (innerList != null && innerList.Count > 0)
                                {
                                    init(innerList, model.v_no, isFront);
                                }
                            }
                        }
                        else
                        {
                            // Front-end branch, repeating the same steps against qtxqlist, the
                            // front-end table and its delete and insert methods.
                            List<sys_front_func_code> list = qtxqlist.Where(a => a.v_no == fun_no && a.v_name == fun_name).ToList();

                            if (list != null && list.Count >= 2)
                            {
                                foreach (sys_front_func_code ss in list)
                                {
                                    // 只保留一个

                                    if (ss != list.FirstOrDefault())
                                    {
                                        this.DeleteQtqx(ss.pk);
                                    }
                                }
                            }

                            if (list == null || list.Count == 0)
                            {
                                this.DeleteQtqx(fun_no);

                                insertQtqx(fun_no, fun_name, p_no);

                                XmlNodeList innerList = item.ChildNodes;

                                if (innerList != null && innerList.Count > 0)
                                {
                                    init(innerList, fun_no, isFront);
                                }
                            }
                            else
                            {
                                sys_front_func_code model = list.FirstOrDefault();

                                XmlNodeList innerList = item.ChildNodes;

                                if (innerList != null && innerList.Count > 0)
                                {
                                    init(innerList, model.v_no, isFront);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a back-end row with i_delete 0 under the given parent and saves it through
        /// AddHqxq. The new row is not added to hqxqlist.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void insertHtqx(string v_no, string name, string p_no)
        {
            sys_back_func_code model = new sys_back_func_code();

            model.i_delete = 0;

            model.v_name = name;

            model.v_no = v_no;

            model.v_parent_no = p_no;

            this.AddHqxq(model);
        }

        /// <summary>
        /// Front-end counterpart, saving through AddQtxq without updating qtxqlist.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void insertQtqx(string v_no, string name, string p_no)
        {
            sys_front_func_code model = new sys_front_func_code();

            model.i_delete = 0;

            model.v_name = name;

            model.v_no = v_no;

            model.v_parent_no = p_no;

            this.AddQtxq(model);
        }

        /// <summary>
        /// Front-end counterpart of InitBackgroundAuthority, using the front_authority resource,
        /// the qtxqlist snapshot, the root "0101" under parent "01", and the same walk with isFront
        /// true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitFrontAuthority()
        {
            string ss = Resource.Resource.front_authority;

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(ss);

            // The snapshot must be loaded before the walk, because init looks up front-end rows
            // only in qtxqlist.
            qtxqlist = GetQtqxList();

            if (qtxqlist.FirstOrDefault(a => a.v_no == "0101") == null)
            {
                sys_front_func_code model = new sys_front_func_code();

                model.i_delete = 0;

                model.v_name = "前台权限";

                model.v_no = "0101";

                model.v_parent_no = "01";

                this.AddQtxq(model);
            }

            XmlNodeList nodeList = doc.SelectNodes("/root/node");

            if (nodeList != null && nodeList.Count > 0)
            {
                this.init(nodeList, "0101", true);
            }
        }

        #endregion
    }
}
