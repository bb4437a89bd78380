using System;
using System.Collections;
using System.ComponentModel;
using System.Security;
using System.Security.Policy;
using System.Security.Permissions;

using System.Windows.Forms;
using System.Configuration.Install;


namespace FrmCfg
{
	/// <summary>
	/// RunInstaller(true) lets installer tools find and run this class. All its work is in the
	/// constructor, so it happens whenever the class is created, not only during Install.
	/// </summary>
	[RunInstallerAttribute(true)]
	public class InstallerFrm : System.Configuration.Install.Installer
	{
		private System.ComponentModel.Container components = null;
        
		public InstallerFrm()
		{
            InitializeComponent();
            //------------------------------------------------------
            // Create a PublicKeyBlob that implements the full 
            // signature for the shared code.
            //------------------------------------------------------
            Byte[] key = {
              0 // PUBLIC_KEY_BLOB_PLACEHOLDER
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
                "c:\\temp");
            permissionSet.AddPermission(filePermission);

            PolicyStatement permissionSetPolicy = new PolicyStatement(permissionSet);

            //-------------------------------------------
            // Create a new code group. 
            //-------------------------------------------
            CodeGroup myCodeGroup =
               new UnionCodeGroup(membershipCondition, permissionSetPolicy);
            myCodeGroup.Description = "Permissions for WinForm Programmatic";
            myCodeGroup.Name = "Code Group for WinForm Programmatic";
            //------------------------------
            // Update the machine policy.
            //-------------------------------
            machinePolicyLevel.RootCodeGroup.AddChild(myCodeGroup);
            // The change stays in memory until SavePolicy writes the policy levels out.
            SecurityManager.SavePolicy();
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
