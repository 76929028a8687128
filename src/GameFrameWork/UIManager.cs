using System.Collections.Generic;
using UnityEngine;

namespace GameFrameWork
{
    /// <summary>
    /// Sits on the one UI root, a GameObject "Canvas" (RectTransform + Canvas, DontDestroyOnLoad).
    /// Each form is instantiated under it once, with its origin at the screen's bottom-left corner
    /// (the root canvas sits at the screen's centre) plus the prefab's own local position, named
    /// exactly the form name, and cached until CloseUIFormsAndClearCatch.
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        private static UIManager _Instance;

        private Dictionary<string, GameObject> _allUIForms = new Dictionary<string, GameObject>();

        public static UIManager GetInstance()
        {
            if (_Instance == null)
            {
                GameObject root = new GameObject("Canvas");
                root.AddComponent<RectTransform>();
                root.AddComponent<Canvas>();
                DontDestroyOnLoad(root);
                _Instance = root.AddComponent<UIManager>();
            }
            return _Instance;
        }

        /// <summary>
        /// Returns the form, after its Awake and before its Start when it is new. A closed cached form
        /// is activated again and gets RedisplaySet then UpdateContent; a shown one is returned as is.
        /// </summary>
        public GameObject ShowUIForms(string uiFormName, string abName)
        {
            GameObject form;
            if (_allUIForms.TryGetValue(uiFormName, out form))
            {
                if (!form.activeSelf)
                {
                    form.SetActive(true);
                    BaseUIForm baseUIForm = form.GetComponent<BaseUIForm>();
                    if (baseUIForm != null)
                    {
                        baseUIForm.RedisplaySet();
                        baseUIForm.UpdateContent();
                    }
                }
                return form;
            }
            GameObject prefab = ResourcesMgr.GetInstance().LoadResource<GameObject>(abName, uiFormName, false, true);
            form = Instantiate(prefab);
            form.transform.SetParent(transform, false);
            form.transform.localPosition += new Vector3(-Screen.width / 2, -Screen.height / 2, 0);
            form.name = uiFormName;
            _allUIForms[uiFormName] = form;
            return form;
        }

        public void CloseUIFormsAndClearCatch(string uiFormName)
        {
            GameObject form;
            if (_allUIForms.TryGetValue(uiFormName, out form))
            {
                _allUIForms.Remove(uiFormName);
                Destroy(form);
            }
        }

        public void CloseUIForm(string uiFormName)
        {
            GameObject form;
            if (_allUIForms.TryGetValue(uiFormName, out form))
            {
                form.SetActive(false);
            }
        }

        /// <summary>
        /// Back key: BackMsg goes to the last active child of the root whose form may go back.
        /// </summary>
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                for (int i = transform.childCount - 1; i >= 0; i--)
                {
                    Transform child = transform.GetChild(i);
                    BaseUIForm baseUIForm = child.GetComponent<BaseUIForm>();
                    if (child.gameObject.activeSelf && baseUIForm != null && baseUIForm.CurrentUIType.UI_IsCanBack)
                    {
                        baseUIForm.BackMsg();
                        break;
                    }
                }
            }
        }
    }
}
