using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Security;
using System.Security.Policy;
using System.Security.Permissions;

using System.Windows.Forms;
using System.Configuration.Install;


namespace FrmCfg
{
	/// <summary>
	/// RunInstaller(true) lets installer tools find and run this class. Install adds the code group
	/// and Uninstall removes it, so nothing happens when the class is only created.
	/// </summary>
	[RunInstallerAttribute(true)]
	public class InstallerFrm : System.Configuration.Install.Installer
	{
		private System.ComponentModel.Container components = null;
		// Install adds the group under this name, and finds it by this name to replace or remove it.
		private const string CodeGroupName = "Code Group for WinForm Programmatic";
        
		public InstallerFrm()
		{
            InitializeComponent();
        }

        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
            //------------------------------------------------------
            // Create a PublicKeyBlob that implements the full 
            // signature for the shared code.
            //------------------------------------------------------
            Byte[] key = {
              0, 36, 0, 0, 4, 128, 0, 0, 148, 0, 0, 0, 6, 2, 0, 0,
              0, 36, 0, 0, 82, 83, 65, 49, 0, 4, 0, 0, 1, 0, 1, 0,
              129, 249, 35, 59, 33, 213, 82, 101, 252, 178, 196, 155, 170, 203, 216, 29,
              4, 8, 137, 93, 93, 109, 132, 33, 105, 100, 108, 174, 224, 198, 113, 16,
              59, 103, 31, 224, 172, 148, 200, 137, 232, 219, 124, 121, 30, 56, 122, 139,
              39, 221, 127, 223, 44, 24, 72, 192, 192, 20, 41, 164, 95, 42, 95, 58,
              199, 251, 61, 84, 122, 99, 91, 119, 215, 61, 27, 76, 73, 46, 51, 57,
              153, 68, 120, 100, 163, 143, 2, 84, 211, 235, 214, 241, 159, 69, 148, 37,
              55, 98, 11, 224, 111, 49, 99, 142, 30, 154, 240, 128, 22, 62, 52, 162,
              24, 204, 89, 171, 143, 186, 69, 191, 118, 142, 196, 218, 212, 230, 180, 149
            };
            StrongNamePublicKeyBlob blob = new StrongNamePublicKeyBlob(key);
            //---------------------------------------------------------------
            // Create a code group that uses a strong name membership conditon.
            //---------------------------------------------------------------
            IMembershipCondition membershipCondition = new StrongNameMembershipCondition(blob, null
               , null);
            PolicyLevel machinePolicyLevel = null;
            // Walk the policy levels and stop at the first one labelled "Machine".
            IEnumerator enumerator = System.Security.SecurityManager.PolicyHierarchy();
            while (enumerator.MoveNext())
            {
                PolicyLevel policy = (PolicyLevel)enumerator.Current;
                if (policy.Label == "Machine")
                {
                    machinePolicyLevel = policy;
                    break;
                }
            }
            // With no machine level, nothing is added and no policy is saved.
            if (machinePolicyLevel == null)
                return;
            //-------------------------------------------
            // Add permissions to a new named permission set. 
            //-------------------------------------------
            PermissionSet permissionSet =
               new NamedPermissionSet("WinForm Permission Set",
               PermissionState.None);
            IPermission securityPermission =
               new SecurityPermission(SecurityPermissionFlag.Execution);
            permissionSet.AddPermission(securityPermission);
            IPermission uiPermission =
               new UIPermission(PermissionState.Unrestricted);
            permissionSet.AddPermission(uiPermission);
            IPermission dialogPermission =
               new FileDialogPermission(FileDialogPermissionAccess.Save);
            permissionSet.AddPermission(dialogPermission);
            // Read and write access covers only this folder and what lies under it.
            IPermission filePermission =
               new FileIOPermission(FileIOPermissionAccess.Read | FileIOPermissionAccess.Write,
                Path.Combine(Path.GetPathRoot(Path.GetTempPath()), "temp"));
            permissionSet.AddPermission(filePermission);

            PolicyStatement permissionSetPolicy = new PolicyStatement(permissionSet);

            //-------------------------------------------
            // Create a new code group. 
            //-------------------------------------------
            CodeGroup myCodeGroup =
               new UnionCodeGroup(membershipCondition, permissionSetPolicy);
            myCodeGroup.Description = "Permissions for WinForm Programmatic";
            myCodeGroup.Name = CodeGroupName;
            //------------------------------
            // Update the machine policy, replacing the group of an earlier install.
            //-------------------------------
            RemoveCodeGroup(machinePolicyLevel.RootCodeGroup);
            machinePolicyLevel.RootCodeGroup.AddChild(myCodeGroup);
            // The change stays in memory until SavePolicy writes the policy levels out.
            SecurityManager.SavePolicy();
        }

        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
            IEnumerator enumerator = SecurityManager.PolicyHierarchy();
            while (enumerator.MoveNext())
            {
                PolicyLevel policy = (PolicyLevel)enumerator.Current;
                if (policy.Label == "Machine")
                    RemoveCodeGroup(policy.RootCodeGroup);
            }
            SecurityManager.SavePolicy();
        }

        // Removes the code group that Install adds.
        private static void RemoveCodeGroup(CodeGroup root)
        {
            foreach (CodeGroup child in new ArrayList(root.Children))
                if (child.Name == CodeGroupName)
                    root.RemoveChild(child);
        }

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			//
			// InstallerFrm
			//
			this.components = new System.ComponentModel.Container();
		}
		#endregion

	}

}
