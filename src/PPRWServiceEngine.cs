/*
 * Turns portal requests into calls on a generic web service proxy. Each service-calling method
 * first asks the per-session WSRegisterManager for the web service name and session token of the
 * adapter (taken from the uid or passed in), and does nothing unless both are found. It then finds
 * the proxy through CATServiceManager, builds Identifier, SelectClause or class and package
 * identifiers, calls the service, and either fills a caller-supplied ReplicaHolder or converts or
 * unpacks the reply. A returned Status whose text contains "failed" in any letter case becomes a
 * CATPPRCtrlError. Two shared static monitors record trace text and elapsed milliseconds, and the
 * logout paths end by removing the adapter's token from the register manager.
 */
using System;
using java.lang;
using java.util;
using java.lang.reflect;
using com.ms.vjsharp.lang;
using com.quavanex.pprgenericws;
using com.quavanex.catjsystem;
using com.quavanex.catjwsinfra;
using com.quavanex.catjwsinfra.catjwsitype;
using com.quavanex.catjsystem.catjsyreplica;
using com.quavanex.catjsystem.catjsymonitor;
using com.quavanex.PPRNBbase.exception;
using com.quavanex.PPRNBbase.query;
using com.quavanex.PPRNBbase.uid;
using com.quavanex.PPRNBbase.interfaces.implementation;
using com.quavanex.PPRNBbase.interfaces;
using com.quavanex.PPRNBregistry.services.register;
using com.quavanex.PPRNBregistry.controler.interfaces;
using com.quavanex.PPRNPEWS.utils;

namespace com.quavanex.PPRNPEWS.wscontroler
{
	public partial class PPRWServiceEngine : PPRServiceEngine
	{
		/// <summary>
		/// Assigned in the static constructor; used as the source name of every CATPPRCtrlError
		/// raised here and as the base name of both monitors.
		/// </summary>
		public static string COMPONENT_NAME;
		
		/// <summary>
		/// General trace monitor, named exactly COMPONENT_NAME.
		/// </summary>
		private static CATIMonitor _trace;
		
		/// <summary>
		/// Timing monitor named COMPONENT_NAME + ".time"; the methods write "Start(0)" and
		/// "End(&lt;elapsed ms&gt;)" pairs to it.
		/// </summary>
		private static CATIMonitor _traceTime;
		
		/// <summary>
		/// COMPONENT_NAME must be set before the monitors are created, because both monitor names
		/// are built from it.
		/// </summary>
		static PPRWServiceEngine()
		{
			COMPONENT_NAME = "PPRWServiceEngine";
			_trace = new CATMonitor(COMPONENT_NAME);
			_traceTime = new CATMonitor(COMPONENT_NAME + ".time");
		}
		
		public PPRWServiceEngine() : base()
		{
		}
		
		/// <summary>
		/// Returns the object's properties converted to a WSDatasResultSet. The result is null when
		/// no token or web service is registered for the adapter, and also when a
		/// CATServiceException is caught, because that exception is only printed. A "failed" status
		/// still throws.
		/// </summary>
		[System.Obsolete]
		public virtual WSDatasResultSet getObjectProperties(CATSession _session, PortalUID uid, string _mask)
		{
			unchecked 
			{
				// Both lookups use the adapter carried by the uid, so objects from different
				// adapters go to different services and sessions.
				string ws = WSRegisterManager.getRegisterManager(_session).getWebServiceForAdapter(uid.getAdapter());
				SessionToken sessionToken = WSRegisterManager.getRegisterManager(_session).getSessionToken(uid.getAdapter());
				
				WSDatasResultSet resultSet = null;
				
				if ((null != sessionToken) && (null != ws))
				{
					long start = java.lang.System.currentTimeMillis();
					_traceTime.traceText("getObjectProperties Start(0)");
					
					// The proxy is found by the registered web service name, and the trace only
					// records whether the lookup returned null.
					IPPRGenericServices2 lProxy = (IPPRGenericServices2)CATServiceManager.getInstance().findService(ws);
					_trace.traceText(ws + " lProxy null?=" + (null == lProxy ? "true" : "false"));
					
					Identifier id = new Identifier();
					// The service identifies the object by the bytes of the uid's string form.
					id.setIdentifier(StringImpl.getBytes(uid.ToString()));
					
					// The mask is wrapped in a MaskName element. For example, mask "Default" gives
					// "<MaskName>Default</MaskName>".
					SelectClause selectClause = new SelectClause("<MaskName>" + _mask + "</MaskName>");
					
					// Local holder that the service fills; it is converted below and never handed
					// back to the caller.
					ReplicaHolder replicaHolder = new ReplicaHolder();
					
					try
					{
						Status lStatus = lProxy.getObject(sessionToken, id, selectClause, replicaHolder);
						// A null Status or a null status text counts as success. ToLower makes the
						// match case-insensitive, so "Query FAILED" contains "failed" and throws.
						string status = null == lStatus ? null : lStatus.getStatus();
						if ((null != status) && (status.ToLower().IndexOf("failed", StringComparison.Ordinal) != -1))
							throw new CATPPRCtrlError(new java.lang.Exception("getObjectProperties error"), COMPONENT_NAME, status);
						// The uid's type is passed so that the converter can interpret the
						// replica.
						resultSet = WSDatasConvertor.convertFrom(replicaHolder, uid.getType());
					}
					catch (CATServiceException ex)
					{
						// The exception is printed and swallowed, leaving resultSet null for the
						// caller.
						ex.printStackTrace();
					}
					
					// The end time is logged after a swallowed service exception too, but not when
					// the "failed" status throws.
					long now = java.lang.System.currentTimeMillis();
					_traceTime.traceText("getObjectProperties End(" + (now - start) + ")");
				}
				return resultSet;
			}
		}
		
		/// <summary>
		/// Fills the caller's ReplicaHolder instead of returning a result. It returns silently when
		/// no token or web service is registered. Unlike the obsolete overload, a
		/// CATServiceException is rethrown wrapped in a CATPPRCtrlError.
		/// </summary>
		public virtual void  getObjectProperties(CATSession _session, PortalUID uid, string _mask, ReplicaHolder replicaHolder)
		{
			unchecked 
			{
				string ws = WSRegisterManager.getRegisterManager(_session).getWebServiceForAdapter(uid.getAdapter());
				SessionToken sessionToken = WSRegisterManager.getRegisterManager(_session).getSessionToken(uid.getAdapter());
				
				if ((null != sessionToken) && (null != ws))
				{
					_traceTime.traceText("getObjectProperties Start(0)");
					
					IPPRGenericServices2 lProxy = (IPPRGenericServices2)CATServiceManager.getInstance().findService(ws);
					// The null-proxy check is traced only when the monitor is tracing at level 1.
					if (_trace.isTracing(1))
					{
						_trace.traceText(ws + " lProxy null?" + (null == lProxy ? "true" : "false"));
					}
					
					Identifier id = new Identifier();
					id.setIdentifier(StringImpl.getBytes(uid.ToString()));
					
					SelectClause selectClause = new SelectClause("<MaskName>" + _mask + "</MaskName>");
					
					try
					{
						// The timing covers only the remote call. The end line is written before
						// the status check, so it also appears when a "failed" status then throws.
						long start = java.lang.System.currentTimeMillis();
						Status lStatus = lProxy.getObject(sessionToken, id, selectClause, replicaHolder);
						long now = java.lang.System.currentTimeMillis();
						_traceTime.traceText("getObjectProperties End(" + (now - start) + ")");
						string status = null == lStatus ? null : lStatus.getStatus();
						if ((null != status) && (status.ToLower().IndexOf("failed", StringComparison.Ordinal) != -1))
							throw new CATPPRCtrlError(new java.lang.Exception("getObjectProperties error"), COMPONENT_NAME, status);
					}
					catch (CATServiceException ex)
					{
						ex.printStackTrace();
						// The wrapped error keeps the original exception and adds its message.
						throw new CATPPRCtrlError(ex, COMPONENT_NAME, "getObject error " + ex.getMessage());
					}
				}
			}
		}
		
		/// <summary>
		/// Fetches several objects in one getObjects call. The adapter of the first uid chooses the
		/// web service and token for the whole batch.
		/// </summary>
		public virtual void  getObjectsProperties(CATSession _session, PortalUID[] uids, string _mask, ReplicaHolder replicaHolder)
		{
			unchecked 
			{
				string wsName = null;
				string adapter = null;
				SessionToken sessionToken = null;
				// An empty array leaves the token and name null, so the method does nothing.
				if (uids.Length > 0)
				{
					adapter = uids[0].getAdapter();
					wsName = WSRegisterManager.getRegisterManager(_session).getWebServiceForAdapter(adapter);
					sessionToken = WSRegisterManager.getRegisterManager(_session).getSessionToken(adapter);
				}
				
				if ((null != sessionToken) && (null != wsName))
				{
					_traceTime.traceText("getObjectsProperties Start(0)");
					
					IPPRGenericServices2 lProxy = (IPPRGenericServices2)CATServiceManager.getInstance().findService(wsName);
					_trace.traceText(wsName + " lProxy null?=" + (null == lProxy ? "true" : "false"));
					
					// The ids array has one slot per uid. A uid whose adapter differs from the
					// first one leaves its slot null; for example, with adapters A, B, A, ids[1]
					// stays null and is sent that way.
					Identifier[] ids = new Identifier[uids.Length];
					for (int i = 0; i < uids.Length; i++)
					{
						if (adapter.Equals(uids[i].getAdapter())) {
							ids[i] = new Identifier();
							ids[i].setIdentifier(StringImpl.getBytes(uids[i].ToString()));
						}
					}
					
					SelectClause selectClause = new SelectClause("<MaskName>" + _mask + "</MaskName>");
					
					try
					{
						long start = java.lang.System.currentTimeMillis();
						// All collected identifiers go in a single request, and the service fills
						// the caller's holder.
						Status lStatus = lProxy.getObjects(sessionToken, ids, selectClause, replicaHolder);
						long now = java.lang.System.currentTimeMillis();
						_traceTime.traceText("getObjectsProperties End(" + (now - start) + ")");
						string status = null == lStatus ? null : lStatus.getStatus();
						if ((null != status) && (status.ToLower().IndexOf("failed", StringComparison.Ordinal) != -1))
							throw new CATPPRCtrlError(new java.lang.Exception("getObjectsProperties error"), COMPONENT_NAME, status);
					}
					catch (CATServiceException ex)
					{
						ex.printStackTrace();
						// A service exception is printed, then rethrown wrapped in a
						// CATPPRCtrlError.
						throw new CATPPRCtrlError(ex, COMPONENT_NAME, "getObject error " + ex.getMessage());
					}
				}
			}
		}
		
		/// <summary>
		/// Lists the package names that the adapter's service reports. It returns an empty array
		/// when no token or web service is registered, when the service returns no package array,
		/// or when a CATServiceException is caught and printed.
		/// </summary>
		public virtual string[] getDomain(CATSession _session, string adapterID)
		{
			unchecked 
			{
				string ws = WSRegisterManager.getRegisterManager(_session).getWebServiceForAdapter(adapterID);
				SessionToken sessionToken = WSRegisterManager.getRegisterManager(_session).getSessionToken(adapterID);
				if ((null != sessionToken) && (null != ws))
				{
					long start = java.lang.System.currentTimeMillis();
					_traceTime.traceText("getDomain Start(0)");
					try
					{
						IPPRGenericServices2 proxy = (IPPRGenericServices2)CATServiceManager.getInstance().findService(ws);
						
						PackageDefinitionArrayHolder packages = new PackageDefinitionArrayHolder();
						// The package definitions come back through the holder, not as a return
						// value.
						proxy.getPackagesDefinition(sessionToken, packages);
						PackageDefinition[] myPackagesDef = packages.getValue();
						if (myPackagesDef!=null) {
							string[] myPackagesName = new string[myPackagesDef.Length];
							
							for (int i = 0; i < myPackagesDef.Length; i++)
							{
								// Each entry is built from the name of the package's identifier,
								// in service order.
								myPackagesName[i] = StringImpl.createString(myPackagesDef[i].getIdentifier().getName());
							}
							// Timing is logged only on this successful path.
							long now = java.lang.System.currentTimeMillis();
							_traceTime.traceText("getDomain End(" + (now - start) + ")");
							return myPackagesName;
						}
					}
					catch (CATServiceException ex)
					{
						ex.printStackTrace();
					}
				}
				// Shared fallback for every case that did not return package names.
				return new string[0];
			}
		}
		
		/// <summary>
		/// Returns package ids paired with their aliases. It never returns null: every path that
		/// builds nothing yields an empty PPRNLSStringArray. Service exceptions are traced, printed
		/// and rethrown as "get_env_error".
		/// </summary>
		public virtual PPRNLSStringArrayIF getEnvironmentList(CATSession iSession, string adapter)
		{
			unchecked 
			{
				PPRNLSStringArrayIF environments = null;
				
				string ws = WSRegisterManager.getRegisterManager(iSession).getWebServiceForAdapter(adapter);
				SessionToken sessionToken = WSRegisterManager.getRegisterManager(iSession).getSessionToken(adapter);
				if ((null != sessionToken) && (null != ws))
				{
					long start = 0;
					
					// Start time and trace are taken only at tracing level 1, and the end trace
					// checks the same level.
					if (_traceTime.isTracing(1))
					{
						start = java.lang.System.currentTimeMillis();
						_traceTime.traceText("getEnvironmentList Start(0)");
					}
					
					try
					{
						IPPRGenericServices2 myProxy = (IPPRGenericServices2)CATServiceManager.getInstance().findService(ws);
						
						// A null proxy skips the call, so the result is the empty fallback.
						if (null != myProxy)
						{
							PackageDefinitionArrayHolder envs = new PackageDefinitionArrayHolder();
							
							myProxy.getPackagesDefinition(sessionToken, envs);
							
							PackageDefinition[] myPackagesDef = envs.getValue();
							
							if (myPackagesDef!=null) {
								string[] myPackagesName = new string[myPackagesDef.Length];
								string[] myPackagesAlias = new string[myPackagesDef.Length];
								
								for (int i = 0; i < myPackagesDef.Length; i++)
								{
									// The identifier's ID is preferred, converted with
									// createString, and the name is used when the ID is null. For
									// example, ID null and name "Env1" gives "Env1".
									myPackagesName[i] = myPackagesDef[i].getIdentifier().getID() != null?StringImpl.createString(myPackagesDef[i].getIdentifier().getID()):myPackagesDef[i].getIdentifier().getName();
									// Aliases are kept at the same index as their names.
									myPackagesAlias[i] = myPackagesDef[i].getAlias();
								}
								
								environments = new PPRNLSStringArray(myPackagesName, myPackagesAlias, false);
								
								if (_traceTime.isTracing(1))
								{
									long now = java.lang.System.currentTimeMillis();
									_traceTime.traceText("getEnvironmentList End(" + (now - start) + ")");
								}
							}
						}
					}
					catch (CATServiceException ex)
					{
						// The adapter is included in the traced context before the exception is
						// wrapped.
						_trace.traceException("PPRWSServiceEngine.getEnvironmentList(" + adapter + ")", ex);
						ex.printStackTrace();
						throw new CATPPRCtrlError(ex, COMPONENT_NAME, "get_env_error");
					}
				}
				// Replaces a null result with an empty array, so callers never get null.
				return (null == environments)?new PPRNLSStringArray(new string[0]):environments;
			}
		}
		
		/// <summary>
		/// Lists the class names of one domain package. It returns null rather than an empty array
		/// when no token or web service is registered, or when a CATServiceException is caught and
		/// printed.
		/// </summary>
		public virtual string[] getTypes(CATSession _session, string adapterID, string domain)
		{
			unchecked 
			{
				string ws = WSRegisterManager.getRegisterManager(_session).getWebServiceForAdapter(adapterID);
				SessionToken sessionToken = WSRegisterManager.getRegisterManager(_session).getSessionToken(adapterID);
				if ((null != sessionToken) && (null != ws))
				{
					long start = java.lang.System.currentTimeMillis();
					_traceTime.traceText("getTypes Start(0)");
					try
					{
						IPPRGenericServices2 proxy = (IPPRGenericServices2)CATServiceManager.getInstance().findService(ws);
						
						// The package is identified by the domain string, used both as its name
						// and as its bytes.
						PackageIdentifier PackageIDs = new PackageIdentifier(domain, StringImpl.getBytes(domain));
						
						ClassIdentifierArrayHolder ClassesDef = new ClassIdentifierArrayHolder();
						
						proxy.getClassesShortDefinition(sessionToken, new PackageIdentifier[]{PackageIDs}, ClassesDef);
						ClassIdentifier[] myClassesDef = ClassesDef.getValue();
						// A null class array from the service gives a zero-length result.
						string[] myClassesName = new string[(null != myClassesDef)?myClassesDef.Length:0];
						
						for (int i = 0; i < myClassesName.Length; i++)
						{
							// A null entry becomes "none", so the indexes still match the service
							// reply.
							if (null != myClassesDef[i]) 
							myClassesName[i] = StringImpl.createString(myClassesDef[i].getName());
							else 
							myClassesName[i] = "none";
						}
						
						
						long now = java.lang.System.currentTimeMillis();
						_traceTime.traceText("getTypes End(" + (now - start) + ")");
						
						return myClassesName;
					}
					catch (CATServiceException ex)
					{
						ex.printStackTrace();
					}
				}
				// Null, not an empty array, is returned on the fallback paths.
				return null;
			}
		}
		
		/// <summary>
		/// Like getTypes, but returns names paired with aliases, never returns null, and rethrows
		/// service exceptions as "get_type_error".
		/// </summary>
		public virtual PPRNLSStringArrayIF getTypeList(CATSession iSession, string adapter, string environment)
		{
			unchecked 
			{
				PPRNLSStringArrayIF types = null;
				
				string ws = WSRegisterManager.getRegisterManager(iSession).getWebServiceForAdapter(adapter);
				SessionToken sessionToken = WSRegisterManager.getRegisterManager(iSession).getSessionToken(adapter);
				
				if ((null != sessionToken) && (null != ws))
				{
					long start = 0;
					if (_traceTime.isTracing(1))
					{
						start = java.lang.System.currentTimeMillis();
						_traceTime.traceText("getTypeList Start(0)");
					}
					try
					{
						IPPRGenericServices2 proxy = (IPPRGenericServices2)CATServiceManager.getInstance().findService(ws);
						
						if (null != proxy)
						{
							PackageIdentifier PackageIDs = new PackageIdentifier(environment, StringImpl.getBytes(environment));
							
							ClassIdentifierArrayHolder ClassesDef = new ClassIdentifierArrayHolder();
							
							proxy.getClassesShortDefinition(sessionToken, new PackageIdentifier[]{PackageIDs}, ClassesDef);
							ClassIdentifier[] myClassesDef = ClassesDef.getValue();
							int nbtypes = 0;
							if (null != myClassesDef) nbtypes = myClassesDef.Length;
							string[] myClassesName = new string[nbtypes];
							string[] myClassesAlias = new string[nbtypes];
							
							for (int i = 0; i < nbtypes; i++)
							{
								if (null != myClassesDef[i]) {
									// The name slot prefers the class ID and falls back to the
									// class name, while the alias slot always holds the class
									// name. For example, ID "T01" and name "Part" give the name
									// "T01" and the alias "Part".
									myClassesName[i] = myClassesDef[i].getID() != null?StringImpl.createString(myClassesDef[i].getID()):myClassesDef[i].getName();
									myClassesAlias[i] = myClassesDef[i].getName();
								}
								else {
									// Null entries get "none" in both slots so the two arrays stay
									// aligned.
									myClassesName[i] = "none";
									myClassesAlias[i] = "none";
								}
							}
							types = new PPRNLSStringArray(myClassesName, myClassesAlias, false);
							if (_traceTime.isTracing(1))
							{
								long now = java.lang.System.currentTimeMillis();
								_traceTime.traceText("getTypeList End(" + (now - start) + ")");
							}
						}
					}
					catch (CATServiceException ex)
					{
						_trace.traceException("PPRWSServiceEngine.getTypeList(" + adapter + "," + environment + ")", ex);
						ex.printStackTrace();
						throw new CATPPRCtrlError(ex, COMPONENT_NAME, "get_type_error");
					}
				}
				// Replaces a null result with an empty array, so callers never get null.
				return (null == types)?new PPRNLSStringArray(new string[0]):types;
			}
		}
		
		/// <summary>
		/// Fills the caller's ReplicaHolder with the attribute definitions of one class in one
		/// environment. It returns silently when no token or web service is registered.
		/// </summary>
		public virtual void  getAttributesDefinition(CATSession iSession, string adapterID, string env, string type, ModeClause modeClause, ReplicaHolder replicaHolder)
		{
			unchecked 
			{
				string ws = WSRegisterManager.getRegisterManager(iSession).getWebServiceForAdapter(adapterID);
				SessionToken sessionToken = WSRegisterManager.getRegisterManager(iSession).getSessionToken(adapterID);
				
				if ((null != sessionToken) && (null != ws))
				{
					long start = java.lang.System.currentTimeMillis();
					_traceTime.traceText("getAttributesDefinition Start(0)");
					try
					{
						IPPRGenericServices2 proxy = (IPPRGenericServices2)CATServiceManager.getInstance().findService(ws);
						
						// The class is identified by the type name, the type's bytes and the
						// environment's bytes. No subclasses are requested, and the mode defaults
						// to "QUERY" when the caller passes none.
						ClassIdentifier classId = new ClassIdentifier(type, StringImpl.getBytes(type), StringImpl.getBytes(env));
						
						// Subclasses
						ClassIdentifier[] subClasses = new ClassIdentifier[0];
						
						// mode clause
						if (null == modeClause) modeClause = new ModeClause("QUERY");
						
						Status lStatus = proxy.getAttributesDefinition(sessionToken, classId, subClasses, modeClause, replicaHolder);
						string status = null == lStatus ? null : lStatus.getStatus();
						// The same "failed" substring rule as the object reads is applied to the
						// status returned here.
						if ((null != status) && (status.ToLower().IndexOf("failed", StringComparison.Ordinal) != -1))
							throw new CATPPRCtrlError(new java.lang.Exception("getAttributesDefinition error"), COMPONENT_NAME, status);
					}
					catch (CATServiceException ex)
					{
						// The exception is wrapped without being printed.
						throw new CATPPRCtrlError(ex, COMPONENT_NAME, "getAttrError");
					}
					
					// The end time is logged only when no exception was thrown.
					long now = java.lang.System.currentTimeMillis();
					_traceTime.traceText("getAttributesDefinition End(" + (now - start) + ")");
				}
			}
		}
		
		/// <summary>
		/// Expands the relation iRelationName from the object, for iNumberOfLevels levels, into the
		/// caller's holder. The request carries a default DirEnum and the select expression "not
		/// defined".
		/// </summary>
		public virtual void  expandObject(CATSession _session, PortalUID uid, string iRelationName, PPRCriteria filters, int direction, int iNumberOfLevels, ReplicaHolder replicaHolder)
		{
			unchecked 
			{
				string ws = WSRegisterManager.getRegisterManager(_session).getWebServiceForAdapter(uid.getAdapter());
				SessionToken sessionToken = WSRegisterManager.getRegisterManager(_session).getSessionToken(uid.getAdapter());
				
				if ((null != sessionToken) && (null != ws))
				{
					try
					{
						IPPRGenericServices2 proxy = (IPPRGenericServices2)CATServiceManager.getInstance().findService(ws);
						
						Identifier idNode = new Identifier();
						idNode.setIdentifier(StringImpl.getBytes(uid.ToString()));
						
						// The direction sent is a default-constructed DirEnum.
						DirEnum wsDirection = new DirEnum();
						SelectExpression select = new SelectExpression("not defined");
						proxy.expandObject(sessionToken, idNode, iRelationName, wsDirection, select, iNumberOfLevels, replicaHolder);
					}
					catch (CATServiceException ex)
					{
						// Service failures surface as CATPPRCtrlError with the
						// "MsgWebService_error" key.
						throw new CATPPRCtrlError(ex, COMPONENT_NAME, "MsgWebService_error");
					}
				}
			}
		}
		
		/// <summary>
		/// Returns the expansion converted to a WSDatasResultSet, or null when no token or web
		/// service is registered. Unlike most methods here, its timing wraps the whole method, so
		/// the start and end lines are logged even when nothing is called.
		/// </summary>
		[System.Obsolete]
		public virtual WSDatasResultSet expandObject(CATSession _session, PortalUID uid, string iRelationName, PPRCriteria filters, int direction, int iNumberOfLevels)
		{
			unchecked 
			{
				long start = java.lang.System.currentTimeMillis();
				_traceTime.traceText("expandObject Start(0)");
				_trace.traceText("\n\n******** expand ******\n\n");
				
				string ws = WSRegisterManager.getRegisterManager(_session).getWebServiceForAdapter(uid.getAdapter());
				_trace.traceText("\n ws = " + ws);
				
				SessionToken sessionToken = WSRegisterManager.getRegisterManager(_session).getSessionToken(uid.getAdapter());
				_trace.traceText("\n sessionToken = " + sessionToken);
				
				WSDatasResultSet resultSet = null;
				_trace.traceText("sessionToken " + sessionToken + " ws " + ws);
				if ((null != sessionToken) && (null != ws))
				{
					try
					{
						IPPRGenericServices2 proxy = (IPPRGenericServices2)CATServiceManager.getInstance().findService(ws);
						
						Identifier idNode = new Identifier();
						idNode.setIdentifier(StringImpl.getBytes(uid.ToString()));
						
						DirEnum wsDirection = new DirEnum();
						SelectExpression select = new SelectExpression("not defined");
						
						// A local replica is filled and converted, so the caller never sees the
						// raw holder.
						ReplicaHolder replica = new ReplicaHolder();
						
						proxy.expandObject(sessionToken, idNode, iRelationName, wsDirection, select, iNumberOfLevels, replica);
						
						// No type is passed to the converter.
						resultSet = WSDatasConvertor.convertFrom(replica, null);
					}
					catch (CATServiceException ex)
					{
						throw new CATPPRCtrlError(ex, COMPONENT_NAME, "MsgWebService_error");
					}
				}
				
				long now = java.lang.System.currentTimeMillis();
				_traceTime.traceText("expandObject End(" + (now - start) + ")");
				
				return resultSet;
			}
		}
		
		/// <summary>
		/// Downloads a document's content as bytes. It returns an empty array when no token or web
		/// service is registered, or when the service leaves the replica null.
		/// </summary>
		public virtual sbyte[] getDocumentStream(CATSession _session, PortalUID uid)
		{
			unchecked 
			{
				_trace.traceText("\n getDocumentStream adapter = " + uid.getAdapter());
				
				string ws = WSRegisterManager.getRegisterManager(_session).getWebServiceForAdapter(uid.getAdapter());
				_trace.traceText("\n getDocumentStream ws = " + ws);
				SessionToken sessionToken = WSRegisterManager.getRegisterManager(_session).getSessionToken(uid.getAdapter());
				_trace.traceText("\n getDocumentStream sessionToken = " + sessionToken);
				
				sbyte[] binaries = new sbyte[0];
				
				if ((null != sessionToken) && (null != ws))
				{
					try
					{
						IPPRGenericServices2 proxy = (IPPRGenericServices2)CATServiceManager.getInstance().findService(ws);
						
						Identifier idNode = new Identifier();
						idNode.setIdentifier(StringImpl.getBytes(uid.ToString()));
						
						// The uid's type is sent as the requested MIME information.
						MimeInfo mimeInfo = new MimeInfo(uid.getType());
						
						ReplicaHolder replicaHolder = new ReplicaHolder();
						proxy.getDocumentStream1(sessionToken, idNode, new MimeInfoHolder(mimeInfo), replicaHolder);
						
						Replica replica = replicaHolder.getValue();
						
						if (null != replica)
						{
							// The bytes come from the "Datas" value of the first instance of the
							// "Stream" class in the reply, cast to sbyte[].
							ClassDefSet classes = replica.getClasses();
							ClassDef classDef = classes.getItem("Stream");
							InstanceSet instances = classDef.getInstances();
							Instance instance = instances.getItem(0);
							binaries = (sbyte[])PPRReplicaServices.getInstanceValue(instance, "Datas");
						}
						
					}
					catch (CATServiceException ex)
					{
						throw new CATPPRCtrlError(ex, COMPONENT_NAME, "MsgWebService_error");
					}
				}
				
				return binaries;
			}
		}
		
		/// <summary>
		/// Returns the document URL that the service writes into the holder, or null when no token
		/// or web service is registered.
		/// </summary>
		public virtual string getDocumentURL(CATSession _session, PortalUID uid)
		{
			unchecked 
			{
				string ws = WSRegisterManager.getRegisterManager(_session).getWebServiceForAdapter(uid.getAdapter());
				SessionToken sessionToken = WSRegisterManager.getRegisterManager(_session).getSessionToken(uid.getAdapter());
				
				string URL = null;
				
				if ((null != sessionToken) && (null != ws))
				{
					try
					{
						IPPRGenericServices2 proxy = (IPPRGenericServices2)CATServiceManager.getInstance().findService(ws);
						
						Identifier idNode = new Identifier();
						idNode.setIdentifier(StringImpl.getBytes(uid.ToString()));
						
						StringHolder urlHolder = new StringHolder();
						proxy.getDocumentURL(sessionToken, idNode, urlHolder);
						
						URL = urlHolder.getValue();
					}
					catch (CATServiceException ex)
					{
						throw new CATPPRCtrlError(ex, COMPONENT_NAME, "MsgWebService_error");
					}
				}
				
				return URL;
			}
		}
		
		/// <summary>
		/// Logs out the adapter's web service session. A CATServiceException from logout is printed
		/// and swallowed, and the token is still removed, so later calls for that adapter find no
		/// session. Nothing happens if either the token or the service name is missing.
		/// </summary>
		public virtual void  logoutFunction(CATSession _session, string adapterID)
		{
			string ws = WSRegisterManager.getRegisterManager(_session).getWebServiceForAdapter(adapterID);
			SessionToken sessionToken = WSRegisterManager.getRegisterManager(_session).getSessionToken(adapterID);
			if ((null != sessionToken) && (null != ws))
			{
				try
				{
					IPPRGenericServices2 proxy = (IPPRGenericServices2)CATServiceManager.getInstance().findService(ws);
					proxy.logout(sessionToken);
				}
				catch (CATServiceException ex)
				{
					ex.printStackTrace();
				}
				// The token is removed after the logout attempt, whether or not the logout
				// succeeded.
				WSRegisterManager.getRegisterManager(_session).removeSessionToken(adapterID);
			}
		}
		
		/// <summary>
		/// Only the "LogoutSession" process is acted on; any other processID is traced and ignored.
		/// </summary>
		public virtual void  executeProcess(CATSession _session, string adapterID, string processID, Hashtable parameters)
		{
			_trace.traceText("executeProcess (" + _session + "," + adapterID + "," + processID);
			
			// With an adapter given, only that adapter's session is logged out.
			if ((null != adapterID) && "LogoutSession".Equals(processID))
				logoutFunction(_session, adapterID);
			else if ("LogoutSession".Equals(processID))
			{
				// We choose to logout all sessions because the process can not work with several session.
				Enumeration adapters = WSRegisterManager.getRegisterManager(_session).getAllAdapters();
				// Without an adapter, every adapter registered for the session is logged out in
				// turn.
				while (adapters.hasMoreElements())
				{
					logoutFunction(_session, (string)adapters.nextElement());
				}
				
				try
				{
					// Loads the class by name and invokes its static
					// removeClientInSession(CATSession) method through reflection, with a null
					// target. Any failure, including a missing class or method, is caught and
					// printed.
					Class cl = Class.forName("com.quavanex.PPRNBbase.corba.WASCorbaConnectAccess");
					Method method = cl.getDeclaredMethod("removeClientInSession", new Class[]{Class.FromType(typeof(CATSession))});
					method.invoke(null, new object[]{_session});
				}
				catch (System.Exception ex)
				{
					// The .NET exception is wrapped as a java Throwable so that it can be printed
					// through printStackTrace.
					Throwable ex2 = ThrowableWrapper.wrapThrowable(ex);
					ex2.printStackTrace();
				}
			}
		}
	}
}
