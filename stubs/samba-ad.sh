#!/usr/bin/env bash
# Active Directory for this project: a real Samba AD DC (realm CONTOSOINT.EXAMPLE) provisioned into
# a scratch folder and served on loopback only. Usage: samba-ad.sh start|stop
# SAMBA_AD_DIR names the folder (default /tmp/security-samba-ad); the Administrator's password is
# the one in the configs that point LDAPPath at LDAP://localhost.
set -u
dir="${SAMBA_AD_DIR:-/tmp/security-samba-ad}"
password='Passw0rd!Admin'
case "${1:-}" in
  start)
    if [ ! -f "$dir/etc/smb.conf" ]; then
      rm -rf "$dir"; mkdir -p "$dir"
      samba-tool domain provision --realm=CONTOSOINT.EXAMPLE --domain=CONTOSOINT --adminpass="$password" \
        --server-role=dc --dns-backend=NONE --targetdir="$dir" \
        --option="interfaces = lo" --option="bind interfaces only = yes" >"$dir.provision.log" 2>&1 \
        || { cat "$dir.provision.log"; exit 1; }
      # Mono binds with a plain LDAP simple bind.
      sed -i 's/^\[global\]$/[global]\n\tldap server require strong auth = no/' "$dir/etc/smb.conf"
    fi
    if ! pgrep -f "samba -i -s $dir/etc/smb.conf" >/dev/null; then
      nohup samba -i -s "$dir/etc/smb.conf" >"$dir.log" 2>&1 &
    fi
    for _ in $(seq 1 60); do
      (exec 3<>/dev/tcp/127.0.0.1/389) 2>/dev/null && { echo "Samba AD DC answers on localhost:389"; exit 0; }
      sleep 1
    done
    echo "Samba AD DC did not start; see $dir.log"; exit 1 ;;
  stop)
    pkill -f "samba -i -s $dir/etc/smb.conf"; exit 0 ;;
  *)
    echo "usage: $0 start|stop"; exit 2 ;;
esac
